/*
 * Drives a page that creates an OpenNode payment ticket for the Bitcoin amount and description
 * bound to it, using the stored API key and ID prefix. On success it builds a ticket from the
 * entered values and the response's id, date, on-chain address, status and optional Lightning
 * invoice. That ticket is put at the front of the persisted ticket list, saved, and broadcast as
 * "NewTicketCreated". An HTTP service error is broadcast as "CreateOpenNodeTicketError" with a
 * message instead. The command is enabled only while a configuration exists, an amount is
 * available and no request is running, so each input that affects this re-queries it.
 */
using System;
using System.Windows.Input;
using QuaviNix.Model;
using QuaviNix.Services;
using Xamarin.Forms;
using Localization.Resources;
using QuaviNix.Helpers;

namespace QuaviNix.ViewModels
{
	internal class CreateTicketPageViewModel : DetailPageViewModelBase
	{
		private bool _amountAvailable = false;
		private bool _openNodeBusy = false;
		private IOpenNodeService OpenNode = new OpenNodeService();
		private ICommand _createOpenNodeTicketCommand;
        
		public double BitcoinAmount { get; set; }
		public string Description { get; set; }
		public double OriginalAmount { get; set; }
		public CurrencyType OriginalCurrency { get; set; }
		public double PremiumPercent { get; set; }
		public bool AmountAvailable
		{
			get { return _amountAvailable; }
			set
			{
				_amountAvailable = value;
				((Command)CreateOpenNodeTicketCommand).ChangeCanExecute();
			}
		}
		/// <summary>
		/// Mirrors OpenNodeBusy; the OpenNodeBusy setter raises change notifications under both
		/// names so bindings to either refresh.
		/// </summary>
		public bool IsPageBusy {
			get {
				return OpenNodeBusy;
			}
		}
		private bool OpenNodeBusy
		{
			get { return _openNodeBusy; }
			set
			{
				_openNodeBusy = value;
				((Command)CreateOpenNodeTicketCommand).ChangeCanExecute();
				OnPropertyChanged(nameof(OpenNodeBusy));
				OnPropertyChanged("IsPageBusy");
			}
		}
		public bool AccountsAvailable {
			get {
				// Computed from persisted data with no backing field, so bindings refresh only
				// when the message handlers in the constructor raise a change for it.
				return PersistentDataManager.Instance.PersistentData.OpenNodeConfig != null;
			}
		}


		/// <summary>
		/// A configuration saved on the edit page or removed on the accounts page changes whether a
		/// ticket can be created, so both messages re-query the command and refresh
		/// AccountsAvailable.
		/// </summary>
		public CreateTicketPageViewModel()
		{
			// subscribe to external isssuers that might change the Accounts Available property here

			MessagingCenter.Subscribe<EditOpenNodeAccountPageViewModel, OpenNodeConfiguration>(this,
																					"NewOpenNodeConfig",
																					(sender, info) =>
																					{
																						((Command)CreateOpenNodeTicketCommand).ChangeCanExecute();
																						OnPropertyChanged(nameof(AccountsAvailable));
																					}
																				);

			MessagingCenter.Subscribe<TicketAccountsPageViewModel>(this,
																	"OpenNodeConfigRemoved",
																	(sender) =>
																	{
																		((Command)CreateOpenNodeTicketCommand).ChangeCanExecute();
																		OnPropertyChanged(nameof(AccountsAvailable));
																	}
																);

		}

		public ICommand CreateOpenNodeTicketCommand
		{
			get { return _createOpenNodeTicketCommand ?? (_createOpenNodeTicketCommand = new Command(CreateOpenNodeTicket, CanCreateOpenNodeTicket)); }
		}

		private async void CreateOpenNodeTicket()
		{
			// Set before the await so CanCreateOpenNodeTicket returns false and a second tap
			// cannot start another request while this one is pending.
			OpenNodeBusy = true;
			try
			{
				var config = PersistentDataManager.Instance.PersistentData.OpenNodeConfig;
				var response = await OpenNode.CreateTicket(config.APIKey, BitcoinAmount, Description, config.IDPrefix);
				
				var ticket = new OpenNodeLNTicket
				{
					BitcoinAmount = BitcoinAmount,
					Description = Description,
					Currency = OriginalCurrency,
					OriginalAmount = OriginalAmount,
					PremiumPercent = PremiumPercent,

					Id = response.Data.Id,
					Date = response.Data.CreatedAt,
					OnChainAddress = response.Data.ChainInvoice.Address,
					Status = response.Data.Status
				};

				// The Lightning invoice may be absent from the response, in which case the ticket
				// keeps only the on-chain address.
				if (response.Data.LightningInvoice != null)
				{
					ticket.LNPayRequest = response.Data.LightningInvoice.Payreq;
					ticket.LNPayRequestExpiration = response.Data.LightningInvoice.ExpiresAt;
				}

				// add to persistent data

				PersistentDataManager.Instance.PersistentData.OpenNodeTickets.Insert(0, ticket);
				// The ticket was just inserted at index 0, so the list stays newest first; saving
				// before the broadcast lets listeners find it in persisted data.
				PersistentDataManager.Instance.SaveNow();

				MessagingCenter.Send(this, "NewTicketCreated", ticket as AbstractTicket);
			}
			catch (HTTPServiceException ex)
			{
                // A client-side failure such as no connection maps to a localized message;
                // otherwise the server's reason phrase is shown.
                string errorMsg = (ex.ErrorInfo.IsHttpClientException) ? AppResources.Error_ConnectionOpenNode : ex.ErrorInfo.ReasonPhrase;
				MessagingCenter.Send(this, "CreateOpenNodeTicketError", errorMsg);
			}
			// Reached after success or a caught HTTPServiceException, which re-enables the
			// command.
			OpenNodeBusy = false;

		}

		private bool CanCreateOpenNodeTicket()
		{
			return (PersistentDataManager.Instance.PersistentData.OpenNodeConfig != null) && AmountAvailable && (!OpenNodeBusy) ;
		}

	}
}
