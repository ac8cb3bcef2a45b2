/*
 * Root of the app's saved state, which holds wallets, OpenNode tickets, currency choices, the
 * premium percent and the OpenNode configuration. The shared Settings are used both to read and to
 * write it. FromJson rebuilds the object and re-sorts the tickets newest first; ToJson writes it
 * back unchanged. Of the properties, only the currency and premium setters raise change
 * notifications.
 */
using System.Collections.ObjectModel;
using System.Linq;
using QuaviNix.Helpers;
using QuaviNix.ViewModels;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class AppPersistentData : ObservableProperty
	{
		/// <summary>
		/// Metadata keys such as $type are read as plain data, and the reader leaves date-like text
		/// as strings instead of pre-parsing it.
		/// </summary>
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
		};

		private ObservableCollection<Wallet> _wallets;

		private ObservableCollection<OpenNodeLNTicket> _OpenNodeTickets;
		private CurrencyType _referenceFiat;
		/// <summary>
		/// Starts as the first name in CurrencyUtils.AvailableCurrencies, parsed by name with
		/// Enum.Parse, so that name must be a CurrencyType member.
		/// </summary>
		private CurrencyType _chargeCurrency = (CurrencyType) CurrencyType.Parse(typeof(CurrencyType), CurrencyUtils.AvailableCurrencies[0]);
		private double _premiumPercent;
		private OpenNodeConfiguration _openNodeConfig;

		[JsonProperty("wallets")]
		public ObservableCollection<Wallet> Wallets
		{
			// Created lazily, so the getter never returns null, even after null has been assigned.
			get => _wallets ?? (_wallets = new ObservableCollection<Wallet>());
			set => _wallets = value;
		}

		[JsonProperty("tickets")]
		public ObservableCollection<OpenNodeLNTicket> OpenNodeTickets
		{
			get => _OpenNodeTickets ??
			       (_OpenNodeTickets = new ObservableCollection<OpenNodeLNTicket>());
			set => _OpenNodeTickets = value;
		}

		[JsonProperty("referenceFiat")]
		public CurrencyType ReferenceFiat
		{
			get => _referenceFiat;
			set
			{
				_referenceFiat = value;
				OnPropertyChanged("ReferenceFiat");
			}
		}

		[JsonProperty("chargeCurrency")]
		public CurrencyType ChargeCurrency
		{
			get => _chargeCurrency;
			set
			{
				_chargeCurrency = value;
				OnPropertyChanged("ChargeCurrency");
			}
		}

		[JsonProperty("premiumPercent")]
		public double PremiumPercent
		{
			get => _premiumPercent;
			set
			{
				_premiumPercent = value;
				OnPropertyChanged("PremiumPercent");
			}
		}

		[JsonProperty("OpenNodeConfiguration")]
		public OpenNodeConfiguration OpenNodeConfig
		{
			get => _openNodeConfig;
			set => _openNodeConfig = value;
		}

		public static AppPersistentData FromJson(string json)
		{
			var appPersistentData = JsonConvert.DeserializeObject<AppPersistentData>(json, Settings);
			// Order the observable collection by the date each ticket was created.
			appPersistentData._OpenNodeTickets = new ObservableCollection<OpenNodeLNTicket>(appPersistentData
				._OpenNodeTickets
				.OrderByDescending(x => x.Date));
			return appPersistentData;
		}

		public string ToJson()
		{
			return JsonConvert.SerializeObject(this, Settings);
		}
	}
}
