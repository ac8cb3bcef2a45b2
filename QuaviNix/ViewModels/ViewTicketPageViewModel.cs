/*
 * Exposes a ticket's fields as bindable, display-ready values. Most values are meaningful only for
 * OpenNodeLNTicket and fall back to empty strings, zero, BTC or MinValue otherwise. Setting
 * Ticket, or a completed refresh, raises a change for all properties, so every derived getter is
 * re-read. RefreshTicket pulls the latest status and Lightning invoice from OpenNodeService into
 * the same ticket object, and the OpenNodeBusy flag disables RefreshPageCommand while a refresh is
 * in flight.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

using QuaviNix.Helpers;
using QuaviNix.Model;
using Localization.Resources;
using QuaviNix.Services;

namespace QuaviNix.ViewModels
{
	class ViewTicketPageViewModel : ViewModelBase
	{
		public AbstractTicket _ticket;

		public AbstractTicket Ticket
		{
			get { return _ticket; }
			// Passes null as the property name, the INotifyPropertyChanged convention for "all
			// properties changed", so every computed property below refreshes together.
			set { _ticket = value; OnPropertyChanged(null); }
		}

		public string TicketGeneratedWithText
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket )
					return AppResources.ViewTicket_TicketGeneratedWithOpenNode;
				else
					return "";
			}
		}

		public string PayWithText
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket)
					return AppResources.ViewTicket_PayWithBitcoin;
				else
					return "";
			}
		}

		/// <summary>
		/// Falls back to 0 when there is no ticket, as PremiumPercent does, while Currency falls
		/// back to BTC.
		/// </summary>
		public double OriginalAmount
		{
			get
			{
				var amount = 0.0;
				if (Ticket != null)
					amount = Ticket.OriginalAmount;
				return amount;
			}
		}

		public CurrencyType Currency
		{
			get {
				var currency = CurrencyType.BTC;
				if (Ticket != null)
					currency = Ticket.Currency;
				return currency; }
		}

		public double PremiumPercent
		{
			get
			{
				var premium = 0.0;
				if (Ticket != null)
					premium= Ticket.PremiumPercent;
				return premium;
			}
		}

		public string  CryptoAmountText
		{
			get
			{
				// Formats the amount with CurrencyUtils.BTCPretty and appends the unit.
				if (Ticket != null && Ticket is OpenNodeLNTicket)
					return CurrencyUtils.BTCPretty((Ticket as OpenNodeLNTicket).BitcoinAmount) + " BTC";
				else
					return "";
			}
		}

		public bool IsSecondQRVisible
		{
			get
			{
				var visible = false;
				if (Ticket != null && Ticket is OpenNodeLNTicket)
					visible = (Ticket as OpenNodeLNTicket).LNPayRequest != null;
				return visible;
			}
		}

		public string ConceptText
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket)
					return (Ticket as OpenNodeLNTicket).Description;
				else
					return "";
			}
		}

		public DateTimeOffset Date
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket)
					return (Ticket as OpenNodeLNTicket).Date;
				else
					return DateTimeOffset.MinValue;
			}
		}

		public string OnChainLink
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket)
				{
					// Builds a bitcoin: payment URI. The amount uses up to eight decimals and
					// swaps commas for dots, so 0.0015 is written 0.0015 even in a comma locale.
					// The message uses %20 for the space, giving e.g. 25%20EUR.
					var link =
						"bitcoin:" + (Ticket as OpenNodeLNTicket).OnChainAddress +
						"?amount=" + ((Ticket as OpenNodeLNTicket).BitcoinAmount).ToString("0.########").Replace(",",".") +
						"&message=" + Ticket.OriginalAmount + "%20" + Ticket.Currency;
					// The premium is appended only when non-zero. For 5 it adds %20%2B5%25, that
					// is " +5%". For -2.5, ToString already supplies the minus sign, giving
					// %20-2.5%25.
					if (Ticket.PremiumPercent != 0)
					{
						var operation = "%20";
						if (Ticket.PremiumPercent > 0)
							operation += "%2B"; //Add %2B if it is stil necessary to add the '+' sign
						link += operation + Ticket.PremiumPercent.ToString().Replace(",",".") + "%25"; // Add the % sign as %25;
					}

					return link;
				}
				else
					return "";
			}
		}

		public string LightingNetworkLink
		{
			get
			{
				if (Ticket != null && Ticket is OpenNodeLNTicket && (Ticket as OpenNodeLNTicket).LNPayRequest != null)
					return (Ticket as OpenNodeLNTicket).LNPayRequest;
				else
					return "";
			}
		}

		public string ExpirationLabel
		{
			get
			{
				var expirationText = "";
				if (Ticket != null && Ticket is OpenNodeLNTicket && (Ticket as OpenNodeLNTicket).LNPayRequest != null)
				{
					// LNPayRequestExpiration is read as Unix seconds and compared with the current
					// time. A future expiry shows only its local time of day after the label text.
					DateTimeOffset expirationTime = DateTimeOffset.FromUnixTimeSeconds((Ticket as OpenNodeLNTicket).LNPayRequestExpiration);
					if (expirationTime > DateTimeOffset.Now)
						expirationText = AppResources.ViewTicket_ExpirationTime + expirationTime.ToLocalTime().TimeOfDay;
					else
						expirationText = AppResources.ViewTicket_Expired;
				}
				return expirationText;
			}
		}

		/// Commands

		bool _openNodeBusy = false;

		//refresh ticket
		IOpenNodeService OpenNode = new OpenNodeService();

		bool OpenNodeBusy
		{
			get { return _openNodeBusy; }
			// Every change re-queries RefreshPageCommand, so the button is disabled during a
			// refresh.
			set { _openNodeBusy = value; ((Command)RefreshPageCommand).ChangeCanExecute(); }
		}

		protected ICommand _refreshPageCommand;
		public ICommand RefreshPageCommand
		{
			// Created lazily and enabled only while no OpenNode request is running.
			get { return _refreshPageCommand ?? (_refreshPageCommand = new Command(RefreshTicket, CanRefreshTicket)); }
		}
		private async void RefreshTicket()
		{
			OpenNodeBusy = true;
			try
			{
				// Expects Ticket to be an OpenNodeLNTicket, because the fetched status and invoice
				// are written back into that same object.
				var ticket = Ticket as OpenNodeLNTicket;
				var ticketResponse = await OpenNode.TicketInfo(ticket.Id);
				ticket.Status = ticketResponse.Data.Status;
				// When the response carries no Lightning invoice, the previous pay request and
				// expiry are kept.
				if (ticketResponse.Data.LightningInvoice != null)
				{
					ticket.LNPayRequest = ticketResponse.Data.LightningInvoice.Payreq;
					ticket.LNPayRequestExpiration = ticketResponse.Data.LightningInvoice.ExpiresAt;
				}

				// Raises a change for all properties, since status, links, QR visibility and the
				// expiration label may all have changed.
				OnPropertyChanged(null);
			}
			catch (HTTPServiceException e)
			{
				// Connectivity failures get a fixed localized message, while server errors show
				// the HTTP reason phrase.
				var message = e.ErrorInfo.IsHttpClientException ? AppResources.Error_ConnectionOpenNode : e.ErrorInfo.ReasonPhrase;
				var title = AppResources.OpenNodeTickets_ErrorRefreshingTickets;
				// The alert is dispatched to the main thread before it is displayed.
				Device.BeginInvokeOnMainThread(() =>
				{
					Application.Current.MainPage.DisplayAlert(title, message, AppResources.Error_OK);
				});
			}

			// Cleared after the catch, so the command becomes available again after an
			// HTTPServiceException.
			OpenNodeBusy = false;
		}

		private bool CanRefreshTicket() { return !OpenNodeBusy; }
	}
}
