// Starts the stand-in web services (see StubServer) until Ctrl+C. The argument is the port, 18080
// by default.
using Services;

int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
using var server = new StubServer(port, AppContext.BaseDirectory);
Console.WriteLine("stand-in services listening on 127.0.0.1:" + server.Port);
Console.WriteLine("for the app: HTTPS_PROXY=http://127.0.0.1:" + server.Port + " SSL_CERT_FILE=" + Path.Combine(AppContext.BaseDirectory, "stub-ca.crt"));
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    stop.Set();
};
stop.Wait();
