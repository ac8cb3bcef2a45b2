// Stand-in for the rates service, api.ratesservice.example: current and historical BTC prices
// from rates.csv, one line a day (date,USD,EUR,VES,ARS,GBP), oldest first.
using System.Globalization;

namespace Services
{
    public sealed class RatesService
    {
        readonly string[] _currencies;
        readonly List<string[]> _days;

        public RatesService(string[] lines)
        {
            _currencies = lines[0].Split(',').Skip(1).ToArray();
            _days = lines.Skip(1).Where(line => line.Length > 0).Select(line => line.Split(',')).ToList();
        }

        public Response Serve(Request request)
        {
            switch (request.Target)
            {
                case "/v2/":
                    return new Response(200, Current());
                case "/v2/historical":
                    return new Response(200, Historical());
                default:
                    return new Response(404, new { message = "no such path" });
            }
        }

        /// <summary>
        /// The last day's prices, stamped with that day.
        /// </summary>
        object Current()
        {
            var last = _days[_days.Count - 1];
            var prices = new Dictionary<string, double>();
            for (int i = 0; i < _currencies.Length; i++)
                prices[_currencies[i]] = double.Parse(last[i + 1], CultureInfo.InvariantCulture);
            var day = DateTimeOffset.Parse(last[0] + "T00:00:00Z", CultureInfo.InvariantCulture);
            return new Dictionary<string, object> { ["time"] = new { timestamp = day.ToUnixTimeSeconds() }, ["BTC"] = prices };
        }

        /// <summary>
        /// For each currency, BTC{currency} maps every day (yyyy-MM-dd, so the keys sort by date)
        /// to that day's price as text.
        /// </summary>
        object Historical()
        {
            var pairs = new Dictionary<string, Dictionary<string, string>>();
            for (int i = 0; i < _currencies.Length; i++)
                pairs["BTC" + _currencies[i]] = _days.ToDictionary(day => day[0], day => day[i + 1]);
            return pairs;
        }
    }
}
