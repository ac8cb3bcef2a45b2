using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;

using QuaviNix.Model;
using QuaviNix.Helpers;
using Localization.Resources;
using System.Net.Http;
using QuaviNix.Services;

namespace QuaviNix.ViewModels
{
	/// <summary>
	/// Lists the saved wallets, refreshes their balances in parallel, and tracks how many refreshes
	/// are still running.
	/// </summary>
	public class WalletsPageViewModel : DetailPageWithFiatSelectorViewModelBase
	{
		/// <summary>
		/// This is the persisted collection itself, so removing a wallet here removes it from the
		/// saved data.
		/// </summary>
		ObservableCollection<Wallet> _wallets = PersistentDataManager.Instance.PersistentData.Wallets;
		public ObservableCollection<Wallet> Wallets { get { return _wallets; } }
		Wallet _selectedWallet;
		IBlockChainInfoService BlockChainService = new HTTPBlockChainInfoService();

		bool WalletErrorShowing = false;
		/// <summary>
		/// Counts the detail requests still running; the page is busy while it is nonzero.
		/// </summary>
		int WalletsRefreshing = 0;

		public WalletsPageViewModel() : base()
		{
			// Starts loading balances as soon as the page model is created.
			RefreshWalletsDetailsCommand.Execute(null);

			// We subscribe to receive when a wallet was created elsewhere.
			MessagingCenter.Subscribe<AddWalletPageViewModel, Wallet>(this, "WalletCreated", (sender, info) =>
			{
				// When we are back from creating a wallet, the list has to be refreshed.
				RefreshWalletsDetailsCommand.Execute(null);
			});
		}

		public Wallet SelectedWallet
		{
			get { return _selectedWallet; }
			set
			{
				_selectedWallet = value;
				((Command)RemoveWalletCommand).ChangeCanExecute(); ((Command)WalletTransactionsCommand).ChangeCanExecute();
			}
		}

		public bool IsWalletRefreshBusy
		{
			get { return WalletsRefreshing != 0; }
		}

		public override bool IsRatesBusy		//Refresh the UI if rates are updating
		{
			get { return base.IsRatesBusy; }
			set
			{
				base.IsRatesBusy = value;
				OnPropertyChanged("IsPageBusy");
				((Command)RefreshPageCommand).ChangeCanExecute();
			}
		}

		public bool IsPageBusy
		{
			get { return IsWalletRefreshBusy || IsRatesBusy; }
		}

		public bool ThereAreWallets
		{
			get { return Wallets.Count > 0; }
		}

		public void RefeshPageState()
		{
			OnPropertyChanged(nameof(ThereAreWallets));
		}

		//Local Exchange rates were updated so Wallet values were updated as well
		public override void OnRatesUpdated() {
			foreach (var w in Wallets) {
				w.Details.NotifyPropertyChanged();
			}
		}

		#region Commands

		protected ICommand _removeWalletCommand;
		public ICommand RemoveWalletCommand
		{
			get { return _removeWalletCommand ?? (_removeWalletCommand = new Command(RemoveWallet, () => SelectedWallet != null)); }
		}

		private async void RemoveWallet()
		{
			var confirm = await Application.Current.MainPage.DisplayAlert(AppResources.Wallet_RemoveWallet, string.Format(AppResources.Wallet_AboutToRemoveWallet, SelectedWallet.Name), AppResources.Wallet_RemoveWalletButton, AppResources.Wallet_CancelButton);

			// Remove returns false if the wallet is already gone, and then the selection and state
			// are left unchanged.
			if (confirm && Wallets.Remove(SelectedWallet)) {
				SelectedWallet = null;		// Deselect element
				OnPropertyChanged(nameof(ThereAreWallets));
			}
		}

		protected ICommand _refreshWalletsDetailsCommand;
		public ICommand RefreshWalletsDetailsCommand
		{
			get { return _refreshWalletsDetailsCommand ?? (_refreshWalletsDetailsCommand = new Command(RefreshWalletsDetails)); }
		}

		/// <summary>
		/// Gets the wallets details for wallets list for this view from Blockchain Info.
		/// It starts a Task for each wallet, instead of processing then one by one, so that the
		/// information is updated faster.
		/// </summary>
		/// <remarks>The Wallets list was decorated with the Details, so the base data is updated in
		/// real time.</remarks>
		private void RefreshWalletsDetails()
		{
			foreach (Wallet w in Wallets)
			{
				// The flag resets on each pass so a new refresh can show one error again; with an
				// empty list, nothing is reset and the counter stays at zero.
				WalletErrorShowing = false;
				var walletDataTask = BlockChainService.GetWalletDetailsAsync(w);

				// Incremented before the continuation is attached, so a fast completion cannot
				// drive the counter below zero.
				WalletsRefreshing++;
				// The continuation runs on a thread-pool thread, so the update is handed to the UI
				// thread, where the counter is also incremented.
				walletDataTask.ContinueWith((antecedentTask) =>
				{
					Device.BeginInvokeOnMainThread(() => UpdateWalletWithDetails(w, antecedentTask));
				});
			}
		}

		/// <summary>
		/// Called after the Task to retrived wallets details is completed. It takes the data
		/// and store it in the wallet.
		/// </summary>
		void UpdateWalletWithDetails(Wallet w, Task<WalletDetailsApiResponse> antecedentTask)
		{
			// Check if the Task is finished succefully, if not, we only calculate the converted values again.
			if (antecedentTask.Status == TaskStatus.RanToCompletion)
			{
				var walletDetails = antecedentTask.Result;
				// The service reports satoshis, and one satoshi is 1e-8 BTC, so 4433416 becomes
				// 0.04433416 BTC.
				w.Details.Balance = walletDetails.ConfirmedBalance * 1e-08;
				w.Details.UnconfirmedBalance = walletDetails.Pending * 1e-08;
			}
			else
			{
				// The lock lets only one failed wallet send the error message, however many fail
				// at once.
				lock (this)
				{
					if (!WalletErrorShowing)
					{
						WalletErrorShowing = true;
						MessagingCenter.Send(this, "GetWalletError", AppResources.Wallet_ErrorWalletDetailsUnavailable);
					}
				}
			}

			// We decrease the counter of wallets being actualized.
			WalletsRefreshing--;
			// Decrement and notification happen on both the success and the error path, so the
			// busy state always clears.
			OnPropertyChanged(nameof(IsPageBusy));

			// We update the commands with the IsWalletRefreshBusy property.
			Device.BeginInvokeOnMainThread(() => {
				((Command)RefreshPageCommand).ChangeCanExecute();
			});
		}

		protected ICommand _refreshPageCommand;
		public ICommand RefreshPageCommand
		{
			get { return _refreshPageCommand ?? (_refreshPageCommand = new Command(RefreshPage, () => !IsPageBusy)); }
		}
		private void RefreshPage()
		{
			// Start both refresh commands
			GetExchangeRatesCommand.Execute(null);
			RefreshWalletsDetailsCommand.Execute(null);
		}

		protected ICommand _walletTransactionsCommand;
		public ICommand WalletTransactionsCommand
		{
			// Has no action of its own and only turns navigation on or off by whether a wallet is
			// selected.
			get { return _walletTransactionsCommand ?? (_walletTransactionsCommand = new Command(() => { return; }, () => SelectedWallet != null)); }
		}

		#endregion

	}
}
