// Stand-in for the payment processor, api.opennode.co: orders made with an API key listed in
// accounts.txt, kept in memory. A refusal is the processor's failure body,
// {"success":false,"message":"..."}.
using System.Collections.Concurrent;
using System.Text.Json;

namespace Services
{
    public sealed class PaymentProcessor
    {
        const string InfoPath = "/checkouts/info/";

        readonly HashSet<string> _apiKeys;

        public PaymentProcessor(IEnumerable<string> accountLines)
        {
            _apiKeys = new HashSet<string>(accountLines.Select(line => line.Trim()).Where(line => line.Length > 0 && !line.StartsWith("#")));
        }

        public ConcurrentDictionary<string, Dictionary<string, object>> Orders { get; } = new ConcurrentDictionary<string, Dictionary<string, object>>();

        public Response Serve(Request request)
        {
            if (request.Method == "POST" && request.Target == "/orders")
                return CreateOrder(request);
            if (request.Method == "GET" && request.Target.StartsWith(InfoPath))
                return Orders.TryGetValue(request.Target.Substring(InfoPath.Length), out var order) ? Data(order) : Failure("Checkout not found");
            return new Response(404, new { message = "no such path" });
        }

        /// <summary>
        /// What the payer's wallet does: the order, its invoices and its status become paid.
        /// </summary>
        public Response Pay(string id)
        {
            if (!Orders.TryGetValue(id, out var order))
                return new Response(404, new { success = false, message = "Checkout not found" });
            // Only this call changes a status; unlike the real processor, whose unpaid orders
            // expire, nothing here acts when the Lightning invoice's expires_at passes.
            order["status"] = "paid";
            ((Dictionary<string, object>)order["chainInvoice"])["status"] = "paid";
            ((Dictionary<string, object>)order["lightningInvoice"])["status"] = "paid";
            return Data(order);
        }

        /// <summary>
        /// Makes an unpaid order for the price in satoshis, with an on-chain address and a
        /// Lightning invoice that expires an hour on.
        /// </summary>
        Response CreateOrder(Request request)
        {
            if (!request.Headers.TryGetValue("Authorization", out var apiKey) || !_apiKeys.Contains(apiKey))
                return Failure("Invalid API key");
            JsonElement body;
            try
            {
                body = JsonDocument.Parse(request.Body).RootElement;
            }
            catch (JsonException)
            {
                return Failure("Invalid request body");
            }
            if (!body.TryGetProperty("price", out var priceElement) || !priceElement.TryGetInt64(out long price) || price <= 0)
                return Failure("Invalid price");

            // The address and payreq below are built from this id's hex digits and the price; they
            // only look like a bech32 address and a BOLT11 invoice, so no wallet could pay them,
            // and Pay stands in for that.
            var id = Guid.NewGuid();
            var now = DateTimeOffset.UtcNow;
            var hex = id.ToString("N");
            var order = new Dictionary<string, object>
            {
                ["id"] = id,
                ["name"] = Text(body, "name"),
                ["description"] = Text(body, "description"),
                ["created_at"] = now.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                ["status"] = "unpaid",
                ["price"] = price,
                ["order_id"] = Text(body, "order_id"),
                ["callback_url"] = Text(body, "callback_url"),
                ["success_url"] = Text(body, "success_url"),
                ["chainInvoice"] = new Dictionary<string, object>
                {
                    ["address"] = "bc1q" + hex + hex.Substring(0, 6),
                    ["created_at"] = now.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    ["status"] = "unpaid",
                    ["price"] = price,
                },
                ["lightningInvoice"] = new Dictionary<string, object>
                {
                    ["created_at"] = now.ToUnixTimeSeconds(),
                    ["expires_at"] = now.AddHours(1).ToUnixTimeSeconds(),
                    ["status"] = "unpaid",
                    ["price"] = price,
                    ["payreq"] = "lnbc" + price + "0n1p" + hex,
                },
            };
            Orders[id.ToString()] = order;
            return Data(order);
        }

        static string Text(JsonElement body, string name) =>
            body.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

        static Response Data(Dictionary<string, object> order) => new Response(200, new { data = order });

        /// <summary>
        /// The processor answers a refusal with a success status and this body.
        /// </summary>
        static Response Failure(string message) => new Response(200, new { success = false, message });
    }
}
