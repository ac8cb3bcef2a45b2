/*
 * Wallet entries saved by name and address. Each has a WalletDetails object that holds live
 * balances for display and is never serialized. WalletDetailsApiResponse parses a balance reply
 * whose amounts stay in integer base units; nothing here copies them into WalletDetails.
 */
using QuaviNix.ViewModels;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class Wallet
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("address")]
		public string Address { get; set; }

		/// <summary>
		/// Created with the wallet and exposed read-only, so bindings to Details keep the same
		/// instance while its balances update.
		/// </summary>
		private WalletDetails _details = new WalletDetails();

		[JsonIgnore] public WalletDetails Details => _details;
	}

	public class WalletDetails : ObservableProperty
	{
		public double Balance
		{
			get
			{
				double result = 0;
				// An unset balance reads as 0, so views never see null.
				if (_balance != null) result = (double)_balance;
				return result;
			}
			set
			{
				_balance = value;
				OnPropertyChanged("Balance");
			}
		}

		public double UnconfirmedBalance
		{
			get
			{
				double result = 0;
				if (_unconfirmedBalance != null) result = (double)_unconfirmedBalance;
				return result;
			}
			set
			{
				_unconfirmedBalance = value;
				OnPropertyChanged("UnconfirmedBalance");
			}
		}

		private double? _balance;
		private double? _unconfirmedBalance;

		public void NotifyPropertyChanged()
		{
			OnPropertyChanged(null);
		}
	}

	public class WalletDetailsApiResponse
	{
		/// <summary>
		/// JSON final_balance maps to Balance, while balance maps to ConfirmedBalance and
		/// unconfirmed_balance to Pending, so the property names differ from the keys.
		/// </summary>
		[JsonProperty("final_balance")]
		public long Balance { get; set; }
		
		[JsonProperty("total_received")]
		public long Received { get; set; }
		
		[JsonProperty("balance")]
		public long ConfirmedBalance { get; set; }
		
		[JsonProperty("unconfirmed_balance")]
		public long Pending { get; set; }
		
		[JsonProperty("total_sent")]
		public long Sent { get; set; }

		public static WalletDetailsApiResponse FromJson(string json)
		{
			return JsonConvert.DeserializeObject<WalletDetailsApiResponse>(json,
				WalletDetailsApiResponseConverter.Settings);
		}
	}


	internal class WalletDetailsApiResponseConverter
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			Converters =
			{
				new Newtonsoft.Json.Converters.IsoDateTimeConverter
					{DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal}
			}
		};
	}
}
