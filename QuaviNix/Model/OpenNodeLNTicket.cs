/*
 * Ticket for an OpenNode lightning charge. It adds the order id, bitcoin amount, on-chain address
 * and payment request to the base ticket fields. Only the pay request and its expiration raise
 * change notifications when set.
 */
using System;
using QuaviNix.Helpers;
using QuaviNix.ViewModels;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class OpenNodeLNTicket : AbstractTicket
	{
		[JsonIgnore] private string _LNPayRequest;

		[JsonIgnore] private long _LNPayRequestExpiration;

		[JsonProperty("id")]
		public Guid Id { get; set; }

		/// <summary>
		/// The JSON key keeps the bitCoinAmount spelling; changing it would stop stored tickets
		/// from binding this value.
		/// </summary>
		[JsonProperty("bitCoinAmount")]
		public double BitcoinAmount { get; set; }

		[JsonProperty("onChainAddress")]
		public string OnChainAddress { get; set; }

		[JsonProperty("LNPayRequest")]
		public string LNPayRequest
		{
			get => _LNPayRequest;
			set
			{
				_LNPayRequest = value;
				OnPropertyChanged("LNPayRequest");
			}
		}

		[JsonProperty("LNPayRequestExpiration")]
		public long LNPayRequestExpiration
		{
			get => _LNPayRequestExpiration;
			set
			{
				_LNPayRequestExpiration = value;
				OnPropertyChanged("LNPayRequestExpiration");
			}
		}
	}
}
