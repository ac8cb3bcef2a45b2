/*
 * Binds the OpenNode order reply: a data object carrying the order fields and the lightning and
 * on-chain invoices created for it. CreateTicket and TicketInfo in OpenNodeService both parse
 * through FromJson. FromJson applies converter settings that read timestamps without an offset as
 * UTC. Prices are integer amounts, and the lightning invoice keeps its times as raw numbers, not
 * dates.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaviNix.Model
{
	public class OpenNodeCreateTicketApiResponse
	{
		[JsonProperty("data")]
		public Data Data { get; set; }
		public static OpenNodeCreateTicketApiResponse FromJson(string json)
		{
			return JsonConvert.DeserializeObject<OpenNodeCreateTicketApiResponse>(json, OpenNodeCreateTicketApiResponseConverter.Settings);
		}
	}

	/// <summary>
	/// Properties missing from the reply keep their defaults, such as Guid.Empty for Id and 0 for
	/// Price.
	/// </summary>
	public class Data
	{
		[JsonProperty("id")]
		public Guid Id { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("created_at")]
		public DateTimeOffset CreatedAt { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("price")]
		public long Price { get; set; }
		[JsonProperty("callback_url")]
		public string CallbackUrl { get; set; }
		[JsonProperty("success_url")]
		public string SuccessUrl { get; set; }
		[JsonProperty("order_id")]
		public string OrderId { get; set; }
		[JsonProperty("notes")]
		public string Notes { get; set; }
		[JsonProperty("currency")]
		public string Currency { get; set; }
		[JsonProperty("source_fiat_value")]
		public double SourceFiatValue { get; set; }
		[JsonProperty("lightningInvoice")]
		public LightningInvoice LightningInvoice { get; set; }
		[JsonProperty("chainInvoice")]
		public ChainInvoice ChainInvoice { get; set; }
	}

	public class ChainInvoice
	{
		[JsonProperty("id")]
		public Guid Id { get; set; }
		[JsonProperty("address")]
		public string Address { get; set; }
		[JsonProperty("created_at")]
		public DateTimeOffset CreatedAt { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("price")]
		public long Price { get; set; }
	}

	public class LightningInvoice
	{
		[JsonProperty("id")]
		public Guid Id { get; set; }
		[JsonProperty("name")]
		public string Name { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		/// <summary>
		/// Held as raw numbers that nothing here converts to dates;
		/// OpenNodeLNTicket.LNPayRequestExpiration uses the same long type.
		/// </summary>
		[JsonProperty("created_at")]
		public long CreatedAt { get; set; }
		[JsonProperty("expires_at")]
		public long ExpiresAt { get; set; }
		[JsonProperty("status")]
		public string Status { get; set; }
		[JsonProperty("price")]
		public long Price { get; set; }
		[JsonProperty("payreq")]
		public string Payreq { get; set; }
	}

	internal class OpenNodeCreateTicketApiResponseConverter
	{
		/// <summary>
		/// AssumeUniversal makes the ISO converter treat a timestamp without an offset as UTC, not
		/// local time; with DateParseHandling.None the converter receives the raw text.
		/// </summary>
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			Converters =
			{
				new IsoDateTimeConverter {DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal}
			}
		};
	}
}
