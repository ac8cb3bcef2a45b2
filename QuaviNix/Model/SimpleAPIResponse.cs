/*
 * Binds a current-price reply with top-level time, BTC and LTC objects through FromJson. Btc holds
 * one double per quote currency, and a missing key leaves 0.
 */
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class SimpleApiResponse
	{
		[JsonProperty("time")]
		public Time Time { get; set; }

		[JsonProperty("BTC")]
		public Btc Btc { get; set; }

		[JsonProperty("LTC")]
		public Ltc Ltc { get; set; }

		public static SimpleApiResponse FromJson(string json)
		{
			return JsonConvert.DeserializeObject<SimpleApiResponse>(json, SimpleApiResponseConverter.Settings);
		}
	}

	public class Btc
	{
		[JsonProperty("USD")]
		public double Usd { get; set; }

		[JsonProperty("EUR")]
		public double Eur { get; set; }

		[JsonProperty("VES")]
		public double Ves { get; set; }

		/// <summary>
		/// Derived, not read from JSON: Ves times 100000, so a Ves of 2.5 gives 250000.
		/// </summary>
		[JsonIgnore] public double Vef => Ves * 100000;

		[JsonProperty("ARS")]
		public double Ars { get; set; }

		[JsonProperty("GBP")]
		public double Gbp { get; set; }

		[JsonProperty("XMR")]
		public double Xmr { get; set; }

		[JsonProperty("ETH")]
		public double Eth { get; set; }

		[JsonProperty("LTC")]
		public double Ltc { get; set; }
	}
}
