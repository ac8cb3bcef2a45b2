/*
 * Prices of one unit in several currencies, read from JSON properties with uppercase names.
 */
using Newtonsoft.Json;

namespace QuaviNix.Model {
    public class Ltc {
        [JsonProperty("USD")]
        public double Usd { get; set; }

        [JsonProperty("EUR")]
        public double Eur { get; set; }

        [JsonProperty("VES")]
        public double Ves { get; set; }

        /// <summary>
        /// Derived from Ves and not read from JSON: a Ves of 2 gives a Vef of 200000.
        /// </summary>
        [JsonIgnore]
        public double Vef => Ves * 100000;

        [JsonProperty("ARS")]
        public double Ars { get; set; }

        [JsonProperty("GBP")]
        public double Gbp { get; set; }

        [JsonProperty("XMR")]
        public double Xmr { get; set; }

        [JsonProperty("ETH")]
        public double Eth { get; set; }

        [JsonProperty("BTC")]
        public double Btc { get; set; }
    }
}
