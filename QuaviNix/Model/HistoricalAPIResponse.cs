/*
 * Binds a historical rate reply in which each top-level key joins two currency codes, such as
 * BTCUSD, to a string-to-string map. Values stay strings, so callers parse them as needed.
 * FromJson uses HistoricalApiResponseConverter.Settings. Any pair key absent from the JSON leaves
 * its property null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class HistoricalApiResponse
	{
		/// <summary>
		/// The attribute text must match the reply key exactly; the property name only mirrors it,
		/// so renaming a property does not change what binds. Each map is a SortedDictionary, so
		/// entries come back in key order under the default string comparer, not in reply order.
		/// </summary>
		[JsonProperty("BTCVEF")]
		public SortedDictionary<string, string> BtcVef { get; set; }

		[JsonProperty("BTCUSD")]
		public SortedDictionary<string, string> BtcUsd { get; set; }

		[JsonProperty("LTCVEF")]
		public SortedDictionary<string, string> LtcVef { get; set; }

		[JsonProperty("LTCUSD")]
		public SortedDictionary<string, string> LtcUsd { get; set; }

		[JsonProperty("LTCBTC")]
		public SortedDictionary<string, string> LtcBtc { get; set; }

		[JsonProperty("BTCEUR")]
		public SortedDictionary<string, string> BtcEur { get; set; }

		[JsonProperty("BTCARS")]
		public SortedDictionary<string, string> BtcArs { get; set; }

		[JsonProperty("LTCEUR")]
		public SortedDictionary<string, string> LtcEur { get; set; }

		[JsonProperty("LTCARS")]
		public SortedDictionary<string, string> LtcArs { get; set; }

		[JsonProperty("BTCGBP")]
		public SortedDictionary<string, string> BtcGbp { get; set; }

		[JsonProperty("BTCXMR")]
		public SortedDictionary<string, string> BtcXmr { get; set; }

		[JsonProperty("BTCETH")]
		public SortedDictionary<string, string> BtcEth { get; set; }

		[JsonProperty("BTCLTC")]
		public SortedDictionary<string, string> BtcLtc { get; set; }

		[JsonProperty("LTCGBP")]
		public SortedDictionary<string, string> LtcGbp { get; set; }

		[JsonProperty("LTCXMR")]
		public SortedDictionary<string, string> LtcXmr { get; set; }

		[JsonProperty("XMRVEF")]
		public SortedDictionary<string, string> XmrVef { get; set; }

		[JsonProperty("XMRUSD")]
		public SortedDictionary<string, string> XmrUsd { get; set; }

		[JsonProperty("XMRGBP")]
		public SortedDictionary<string, string> XmrGbp { get; set; }

		[JsonProperty("XMREUR")]
		public SortedDictionary<string, string> XmrEur { get; set; }

		[JsonProperty("XMRETH")]
		public SortedDictionary<string, string> XmrEth { get; set; }

		[JsonProperty("XMRLTC")]
		public SortedDictionary<string, string> XmrLtc { get; set; }

		[JsonProperty("XMRARS")]
		public SortedDictionary<string, string> XmrArs { get; set; }

		[JsonProperty("XMRBTC")]
		public SortedDictionary<string, string> XmrBtc { get; set; }

		[JsonProperty("ETHUSD")]
		public SortedDictionary<string, string> EthUsd { get; set; }

		[JsonProperty("ETHGBP")]
		public SortedDictionary<string, string> EthGbp { get; set; }

		[JsonProperty("ETHEUR")]
		public SortedDictionary<string, string> EthEur { get; set; }

		[JsonProperty("ETHXMR")]
		public SortedDictionary<string, string> EthXmr { get; set; }

		[JsonProperty("ETHLTC")]
		public SortedDictionary<string, string> EthLtc { get; set; }

		[JsonProperty("ETHARS")]
		public SortedDictionary<string, string> EthArs { get; set; }

		[JsonProperty("ETHBTC")]
		public SortedDictionary<string, string> EthBtc { get; set; }

		/// <summary>
		/// BTCVES and BTCVEF are separate keys, and each is bound only when present in the reply.
		/// </summary>
		[JsonProperty("BTCVES")] public SortedDictionary<string, string> BtcVes { get; set; }

		[JsonProperty("LTCETH")]
		public SortedDictionary<string, string> LtcEth { get; set; }

		[JsonProperty("LTCVES")] public SortedDictionary<string, string> LtcVes { get; set; }

		[JsonProperty("XMRVES")] public SortedDictionary<string, string> XmrVes { get; set; }

		[JsonProperty("ETHVEF")]
		public SortedDictionary<string, string> EthVef { get; set; }

		[JsonProperty("ETHVES")] public SortedDictionary<string, string> EthVes { get; set; }

		/// <summary>
		/// Numeric JSON values under a pair are read into the string values; a null json argument
		/// makes JsonConvert throw.
		/// </summary>
		public static HistoricalApiResponse FromJson(string json)
		{
			return JsonConvert.DeserializeObject<HistoricalApiResponse>(json, HistoricalApiResponseConverter.Settings);
		}
	}

	/// <summary>
	/// Holds only the serializer settings; nothing here converts values itself.
	/// </summary>
	public class HistoricalApiResponseConverter
	{
		/// <summary>
		/// Ignore leaves keys such as $type as ordinary data, and DateParseHandling.None keeps
		/// date-like text as strings, which matters here because every value is a string.
		/// </summary>
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
		};
	}
}
