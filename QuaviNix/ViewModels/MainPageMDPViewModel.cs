/*
 * Turns error reports from other parts of the app into alert dialogs on the main page. The
 * constructor attaches to the exchange consumer's error event and to four MessagingCenter messages
 * with string payloads, whose names must match the names their senders use, as
 * "RefreshOpenNodeTicketsError" does in the ticket-list view model. Exchange errors take their
 * title from the failed call and their text from the error details stored on ExchangeModel.
 * Messaged errors pass their own text to a shared helper.
 */
using System;
using QuaviNix.Model;
using Localization.Resources;

namespace QuaviNix.ViewModels
{
    class MainPageMDPViewModel
    {
        /// <summary>
        /// The consumer is a shared instance, so the handler attached below keeps this view model
        /// referenced for as long as the consumer lives.
        /// </summary>
        private ExchangeServiceConsumer MyExchangeServiceConsumer = ExchangeServiceConsumer.Instance;

        public MainPageMDPViewModel()
        {
            MyExchangeServiceConsumer.OnErrorOcurred += new ExchangeServiceConsumer.ErrorOccurredDelegate(OnExchangeErrorOccurred);
            Xamarin.Forms.MessagingCenter.Subscribe<WalletsPageViewModel, string>(this, "GetWalletError", OnWalletRefreshErrorOcurred);
            Xamarin.Forms.MessagingCenter.Subscribe<TransactionsPageViewModel, string>(this, "GetTransactionsError", OnTransactionsErrorOcurred);
            Xamarin.Forms.MessagingCenter.Subscribe<CreateTicketPageViewModel, string>(this, "CreateOpenNodeTicketError", OnCreateOpenNodeTicketErrorOcurred);
            Xamarin.Forms.MessagingCenter.Subscribe<OpenNodeTicketsPageViewModel, string>(this, "RefreshOpenNodeTicketsError", OnRefreshOpenNodeTicketsErrorOcurred);
        }

        void OnExchangeErrorOccurred(ExchangeServiceConsumer.ExchangeServiceCall call)
        {
			switch (call)
			{
				case ExchangeServiceConsumer.ExchangeServiceCall.Rates:
					if (ExchangeModel.SimpleResponseErrorInfo != null)
					{
						// Only connection failures and server errors produce an alert; any other
						// error info, or none, is passed over with no dialog.
						if (ExchangeModel.SimpleResponseErrorInfo.IsHttpClientException)
							Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error_GettingPrices, AppResources.Error_ConnectionQuaviNix, AppResources.Error_OK);
						else if (ExchangeModel.SimpleResponseErrorInfo.IsServerError)
							Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error_GettingPrices, AppResources.Error_ServerUnavailable, AppResources.Error_OK);
					}
					break;
				case ExchangeServiceConsumer.ExchangeServiceCall.Historical:
					if (ExchangeModel.HistoricalResponseErrorInfo != null)
					{
						if (ExchangeModel.HistoricalResponseErrorInfo.IsHttpClientException)
							Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error_Historical, AppResources.Error_ConnectionQuaviNix, AppResources.Error_OK);
						else if (ExchangeModel.HistoricalResponseErrorInfo.IsServerError)
							Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error_Historical, AppResources.Error_ServerUnavailable, AppResources.Error_OK);
					}
					break;
			}
		}

        void OnWalletRefreshErrorOcurred(WalletsPageViewModel sender, string message)
        {
            ShowErrorDialog(AppResources.Error_WalletDetails, message);
        }

        void OnTransactionsErrorOcurred(TransactionsPageViewModel sender, string message)
        {
            ShowErrorDialog(AppResources.Error_TransactionList, message);
        }

        private void OnCreateOpenNodeTicketErrorOcurred(CreateTicketPageViewModel sender, string message)
        {
            ShowErrorDialog(AppResources.Error_CreatingOpenNodeTicket, message);
        }

		private void OnRefreshOpenNodeTicketsErrorOcurred(OpenNodeTicketsPageViewModel sender, string message)
		{
			ShowErrorDialog(AppResources.Error_RefreshingOpenNodeTickets, message);
		}

		/// <summary>
		/// Dispatching to the main thread lets senders post these messages from worker threads; the
		/// task returned by the alert is not awaited.
		/// </summary>
		private void ShowErrorDialog(string title, string message)
		{
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
			{
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
				title,
				message,
				AppResources.Error_OK
				);
			});
		}
	}
}
