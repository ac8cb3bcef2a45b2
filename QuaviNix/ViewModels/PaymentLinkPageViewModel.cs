/*
 * Builds a bitcoin: payment URI for a chosen saved wallet. Changing the wallet, currency, amounts
 * or premium clears IsTicketReady, so the link is marked ready again only after
 * GenerateTicketCommand runs. The command is enabled only while a wallet is selected.
 */
using QuaviNix.Helpers;
using QuaviNix.Model;
using QRCoder;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
	public class PaymentLinkPageViewModel : DetailPageViewModelBase
	{
		private QRCodeGenerator QRGenerator = new QRCodeGenerator();
		private System.Collections.ObjectModel.ObservableCollection<Wallet> _wallets = PersistentDataManager.Instance.PersistentData.Wallets;
		private string _paymentLink;
		private Wallet _selectedWallet;
		private string _selectedCurrency;
		private double _ticketValue;
		private double _fiatValue;
		private double _premiumPercent;
		public bool _isTicketReady;
		private ICommand _generateTicketCommand;

		public System.Collections.ObjectModel.ObservableCollection<Wallet> Wallets {
			get {
				return _wallets;
			}
		}

		public string PaymentLink
		{
			get { return _paymentLink; }
			set
			{
				_paymentLink = value;
				OnPropertyChanged(nameof(PaymentLink));
			}
		}

		public Wallet SelectedWallet
		{
			get { return _selectedWallet; }
			set
			{
				_selectedWallet = value;
				IsTicketReady = false;
				OnPropertyChanged(nameof(SelectedWallet));
				((Command)GenerateTicketCommand).ChangeCanExecute();
			}
		}

		public bool RatesAvailable
		{
			// Rates count as available only when a rates response is stored and it has a Btc
			// entry.
			get { return ExchangeModel.SimpleAPIResponse != null && ExchangeModel.SimpleAPIResponse.Btc != null; }
		}

		public string SelectedCurrency
		{
			get { return _selectedCurrency; }
			set
			{
				_selectedCurrency = value;
				IsTicketReady = false;
				OnPropertyChanged(nameof(SelectedCurrency));
			}
		}

		public double TicketValue
		{
			get { return _ticketValue; }
			set
			{
				_ticketValue = value;
				IsTicketReady = false;
				OnPropertyChanged(nameof(TicketValue));
			}
		}

		public double FiatValue
		{
			get { return _fiatValue; }
			set
			{
				_fiatValue = value;
				IsTicketReady = false;
				OnPropertyChanged(nameof(FiatValue));
			}
		}

		public double PremiumPercent
		{
			get { return _premiumPercent; }
			// Unlike the other inputs, this raises no change notification of its own.
			set { _premiumPercent = value; IsTicketReady = false; }
		}

		public bool IsTicketReady
		{
			get { return _isTicketReady; }
			set
			{
				_isTicketReady = value;
				OnPropertyChanged(nameof(IsTicketReady));
			}
		}

		public ICommand GenerateTicketCommand
		{
			get { return _generateTicketCommand ?? (_generateTicketCommand = new Command(GenerateTicket, CanGenerateTicket)); }
		}

		private bool CanGenerateTicket()
		{
			return (SelectedWallet != null);
		}

		private void GenerateTicket()
		{
			// Example: address A, TicketValue 0.0015, FiatValue 50, currency "EUR", premium 2
			// gives "bitcoin:A?amount=0.0015&message=50%20EUR%20%2B2%25", a message reading "50
			// EUR +2%"; a premium of -3 adds "%20-3%25".
			PaymentLink = "bitcoin:" + SelectedWallet.Address;
			// A zero or negative amount yields the bare address with no amount or message.
			if (TicketValue > 0)
			{
				// "0.########" keeps at most eight decimals, and replacing commas keeps a dot as
				// decimal separator in cultures that format with a comma.
				PaymentLink += "?amount=" + TicketValue.ToString("0.########").Replace(",", ".") + "&message=" + FiatValue.ToString().Replace(",", ".") + "%20" + SelectedCurrency;
				if (PremiumPercent != 0)
				{
					string percentString = "%20";
					if (PremiumPercent > 0)
						percentString += "%2B";
					PaymentLink += percentString + PremiumPercent.ToString().Replace(",", ".") + "%25";
				}
			}
			IsTicketReady = true;
		}
	}
}
