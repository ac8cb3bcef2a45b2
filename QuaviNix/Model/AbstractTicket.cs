/*
 * Shared base for payment tickets kept in JSON: date, currency, amounts, description and a status
 * whose setter raises a change notification so bound views refresh. Subclasses add the fields for
 * a specific provider.
 */
using System;
using QuaviNix.Helpers;
using QuaviNix.ViewModels;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public abstract class AbstractTicket : ObservableProperty
	{
		/// <summary>
		/// Defaults to the moment the ticket object is built; a stored date read from JSON
		/// overwrites it.
		/// </summary>
		private DateTimeOffset _date = DateTimeOffset.Now;

		[JsonProperty("date")]
		public DateTimeOffset Date
		{
			get => _date;
			set => _date = value;
		}

		[JsonProperty("currency")]
		public CurrencyType Currency { get; set; }

		[JsonProperty("originalAmount")]
		public double OriginalAmount { get; set; }

		[JsonProperty("premiumPercent")]
		public double PremiumPercent { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonIgnore] protected string _Status;

		[JsonProperty("status")]
		public virtual string Status
		{
			get => _Status;
			set
			{
				_Status = value;
				OnPropertyChanged("Status");
			}
		}

		public void NotifyPropertyChanged()
		{
			// A null name tells INotifyPropertyChanged listeners that every property may have
			// changed.
			OnPropertyChanged(null);
		}

		/// <summary>
		/// Kept out of JSON so serializing never follows this self-reference.
		/// </summary>
		[JsonIgnore] public AbstractTicket ThisTicket => this;
	}
}
