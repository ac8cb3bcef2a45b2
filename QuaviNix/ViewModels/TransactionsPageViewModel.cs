/*
 * Loads one wallet's transactions through the HTTP blockchain service and publishes them with
 * updated balances. It combines its own loading flag with the inherited rates flag into
 * IsPageBusy, which gates RefreshPageCommand. InitializeViewModel must run first because loading
 * reads Wallet and Wallet.Details. Failures either set ThereAreNoTransactions, on a server 404, or
 * are broadcast through MessagingCenter.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;

using QuaviNix.Model;
using QuaviNix.Helpers;
using Localization.Resources;
using System.Net.Http;
using QuaviNix.Services;

namespace QuaviNix.ViewModels
{
	class TransactionsPageViewModel : DetailPageWithFiatSelectorViewModelBase
	{
		ObservableCollection<Transaction> _transactions = new ObservableCollection<Transaction>();
		Wallet _wallet;
		bool TransactionListRefreshing = false;
		IBlockChainInfoService BlockChainService = new HTTPBlockChainInfoService();

		public bool _thereAreNoTransactions = false;

		/// <summary>
		/// Sets Wallet before running the command, because GetTransactionsAsync reads Wallet and
		/// writes into Wallet.Details.
		/// </summary>
		public void InitializeViewModel(Wallet wallet) {
			Wallet = wallet;
			GetTransactionsCommand.Execute(null);
		}

		public Wallet Wallet
		{
			get { return _wallet; }
			set { _wallet = value; OnPropertyChanged(nameof(Wallet)); }
		}

		public ObservableCollection<Transaction> Transactions
		{
			get { return _transactions; }
			set { _transactions = value; OnPropertyChanged(nameof(Transactions)); }
		}

		public bool IsTransactionsCallBusy
		{
			get { return TransactionListRefreshing; }
			set
			{
				TransactionListRefreshing = value;
				// Raises IsPageBusy instead of this property's own name, since that computed
				// property depends on this flag. It then re-queries RefreshPageCommand so the
				// command is disabled while loading.
				OnPropertyChanged("IsPageBusy");
				((Command)RefreshPageCommand).ChangeCanExecute();
			}
		}

		public bool IsPageBusy
		{
			get { return IsTransactionsCallBusy || IsRatesBusy; }
		}

		public bool ThereAreNoTransactions
		{
			get { return _thereAreNoTransactions; }
			set { _thereAreNoTransactions = value; OnPropertyChanged(nameof(ThereAreNoTransactions)); }
		}

		public override bool IsRatesBusy		//Refresh the UI if rates are updating
		{
			get { return base.IsRatesBusy; }
			set
			{
				base.IsRatesBusy = value;
				OnPropertyChanged("IsPageBusy");
				// Also raises Transactions so bindings on the list re-read it after rates change.
				// IsPageBusy is raised because it depends on the rates flag.
				OnPropertyChanged(nameof(Transactions));
				((Command)RefreshPageCommand).ChangeCanExecute();
			}
		}

		#region Commands

		ICommand _getTransactionsCommand;
		public ICommand GetTransactionsCommand
		{
			// Created lazily and cached. The Command wraps an async void method, so Execute
			// returns before the request finishes.
			get { return _getTransactionsCommand ?? (_getTransactionsCommand = new Command(GetTransactionsAsync)); }
		}

		/// <summary>
		/// Gets the transactions for this wallet from the API
		/// </summary>
		public async void GetTransactionsAsync()
		{
			// Marks the page busy and clears any earlier empty state before the request starts.
			IsTransactionsCallBusy = true;
			ThereAreNoTransactions = false;

			try
			{
				var walletTransactions = await BlockChainService.GetWalletTransactionsAsync(Wallet);
				Transactions = walletTransactions.Transactions;
				// Overwrites the wallet's stored balances with the values from the transactions
				// response. No scaling is applied here.
				Wallet.Details.Balance = walletTransactions.ConfirmedBalance;
				Wallet.Details.UnconfirmedBalance = walletTransactions.Pending;

			}
			catch (HTTPServiceException e)
			{
				// A server 404 is treated as an address with no transactions rather than as an
				// error. The return still runs the finally block, so the busy flag is cleared.
				if (e.ErrorInfo.IsServerError && e.ErrorInfo.StatusCode == System.Net.HttpStatusCode.NotFound) {
					ThereAreNoTransactions = true;
					return;
				}

				string errorMessage;
				// IsHttpClientException marks the connectivity case that HttpService builds from
				// an HttpRequestException. Any other case is a non-success status from the server.
				if (e.ErrorInfo.IsHttpClientException)
					errorMessage = AppResources.Wallet_ErrorBlockchainUnreachable;
				else
					errorMessage = AppResources.Wallet_ErrorBlockchainNotWorking;
				// Broadcasts the localized message under the "GetTransactionsError" key for a
				// subscriber to show.
				MessagingCenter.Send(this, "GetTransactionsError", errorMessage);
			}
			finally
			{
				IsTransactionsCallBusy = false;
			}

		}

		protected ICommand _refreshPageCommand;
		public ICommand RefreshPageCommand
		{
			// Enabled only while neither transactions nor rates are loading.
			get { return _refreshPageCommand ?? (_refreshPageCommand = new Command(RefreshPage, () => !IsPageBusy)); }
		}
		private void RefreshPage()
		{
			// Start both refresh commands
			GetExchangeRatesCommand.Execute(null);
			// Both commands start without being awaited, so the rates and transactions requests
			// run concurrently.
			GetTransactionsCommand.Execute(null);
		}

		#endregion
	}
}
