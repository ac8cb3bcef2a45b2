// Stand-in for the web services that the app calls by fixed https address. It listens on
// 127.0.0.1 as an HTTP proxy: a CONNECT to one of the three hosts is answered here, the TLS ended
// with a certificate for that host signed by the stub CA, and the HTTP/1.1 requests that come
// through the tunnel served by that host's stand-in. Any other host is refused, so nothing leaves
// the machine. A plain POST /stub/pay/{id} to the proxy itself is the payer's part.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Services
{
    public record Request(string Method, string Target, Dictionary<string, string> Headers, string Body);

    public record Response(int Status, object Body);

    public sealed class StubServer : IDisposable
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly TcpListener _listener;
        readonly X509Certificate2 _ca;
        readonly Dictionary<string, Func<Request, Response>> _hosts;
        readonly Dictionary<string, X509Certificate2> _certificates = new Dictionary<string, X509Certificate2>();
        readonly HashSet<TcpClient> _clients = new HashSet<TcpClient>();

        public StubServer(int port, string dataDir)
        {
            _ca = X509Certificate2.CreateFromPemFile(Path.Combine(dataDir, "stub-ca.crt"), Path.Combine(dataDir, "stub-ca.key"));
            Processor = new PaymentProcessor(File.ReadAllLines(Path.Combine(dataDir, "accounts.txt")));
            var rates = new RatesService(File.ReadAllLines(Path.Combine(dataDir, "rates.csv")));
            var blockchain = new BlockchainService(File.ReadAllText(Path.Combine(dataDir, "ledger.json")));
            _hosts = new Dictionary<string, Func<Request, Response>>
            {
                ["api.ratesservice.example"] = rates.Serve,
                ["api.blockcypher.com"] = blockchain.Serve,
                ["api.opennode.co"] = Processor.Serve,
            };
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _ = AcceptAsync();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public PaymentProcessor Processor { get; }

        /// <summary>
        /// Stops listening and ends the open connections, as a server that goes down does.
        /// </summary>
        public void Dispose()
        {
            _listener.Stop();
            lock (_clients)
                foreach (var client in _clients)
                    client.Close();
        }

        async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }
                lock (_clients)
                    _clients.Add(client);
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var request = await ReadRequestAsync(stream);
                    if (request == null)
                        return;
                    if (request.Method == "POST" && request.Target.StartsWith("/stub/pay/"))
                    {
                        await WriteAsync(stream, Processor.Pay(request.Target.Substring("/stub/pay/".Length)));
                        return;
                    }
                    var host = request.Method == "CONNECT" ? request.Target.Split(':')[0] : null;
                    if (host == null || !_hosts.TryGetValue(host, out var handler))
                    {
                        await WriteAsync(stream, new Response(403, new { message = "only the app's three services are served here" }));
                        return;
                    }
                    await WriteRawAsync(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                    using (var tls = new SslStream(stream))
                    {
                        await tls.AuthenticateAsServerAsync(CertificateFor(host));
                        while ((request = await ReadRequestAsync(tls)) != null)
                            await WriteAsync(tls, handler(request));
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    // The client went away, or the server was stopped.
                }
                lock (_clients)
                    _clients.Remove(client);
            }
        }

        /// <summary>
        /// A certificate for the host, made at run time and signed by the stub CA.
        /// </summary>
        X509Certificate2 CertificateFor(string host)
        {
            lock (_certificates)
            {
                if (!_certificates.TryGetValue(host, out var certificate))
                {
                    var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
                    var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
                    var names = new SubjectAlternativeNameBuilder();
                    names.AddDnsName(host);
                    request.CertificateExtensions.Add(names.Build());
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    using (var signed = request.Create(_ca, _ca.NotBefore, DateTimeOffset.UtcNow.AddDays(30), RandomNumberGenerator.GetBytes(16)))
                        certificate = signed.CopyWithPrivateKey(key);
                    _certificates[host] = certificate;
                }
                return certificate;
            }
        }

        /// <summary>
        /// Reads one request: its line, its headers and a body of Content-Length bytes; null once
        /// the connection has ended.
        /// </summary>
        static async Task<Request> ReadRequestAsync(Stream stream)
        {
            var line = await ReadLineAsync(stream);
            if (string.IsNullOrEmpty(line))
                return null;
            var parts = line.Split(' ');
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string header;
            while (!string.IsNullOrEmpty(header = await ReadLineAsync(stream)))
            {
                int colon = header.IndexOf(':');
                headers[header.Substring(0, colon)] = header.Substring(colon + 1).Trim();
            }
            // Only Content-Length bodies are read. A chunked body, which an HTTP/1.1 server has to
            // accept, is left in the stream and read as the next request line.
            var body = new byte[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
            await stream.ReadExactlyAsync(body);
            return new Request(parts[0], parts[1], headers, Encoding.UTF8.GetString(body));
        }

        static async Task<string> ReadLineAsync(Stream stream)
        {
            var bytes = new List<byte>();
            var one = new byte[1];
            while (await stream.ReadAsync(one) == 1 && one[0] != '\n')
                bytes.Add(one[0]);
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        static Task WriteAsync(Stream stream, Response response)
        {
            var body = JsonSerializer.Serialize(response.Body, Json);
            return WriteRawAsync(stream, "HTTP/1.1 " + response.Status + " " + Reason(response.Status) + "\r\n" +
                "Content-Type: application/json\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n\r\n" + body);
        }

        /// <summary>
        /// Every status other than 200 and 404 is written with the reason Forbidden, which fits
        /// only the 403 sent here.
        /// </summary>
        static string Reason(int status) => status == 200 ? "OK" : status == 404 ? "Not Found" : "Forbidden";

        static async Task WriteRawAsync(Stream stream, string text)
        {
            await stream.WriteAsync(Encoding.UTF8.GetBytes(text));
            await stream.FlushAsync();
        }
    }
}
