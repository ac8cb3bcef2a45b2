using System.Windows.Input;
using QuaviNix.Helpers;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
	/// <summary>
	/// Adds a wallet to the saved data once it has both a name and an address.
	/// </summary>
	public class AddWalletPageViewModel : ViewModelBase
	{
		private string _nameEntryString = "";
		private string _addressEntryString = "";
		private ICommand _addWalletCommand;

		public string NameEntryString
		{
			get { return _nameEntryString; }
			set
			{
				_nameEntryString = value;
				OnPropertyChanged(nameof(NameEntryString));
				((Command)AddWalletCommand).ChangeCanExecute();
			}
		}

		public string AddressEntryString
		{
			get { return _addressEntryString; }
			set
			{
				_addressEntryString = value;
				OnPropertyChanged(nameof(AddressEntryString));
				((Command)AddWalletCommand).ChangeCanExecute();
			}
		}

		public ICommand AddWalletCommand
		{
			get { return _addWalletCommand ?? (_addWalletCommand = new Command(AddWallet, CanAddWallet)); }
		}

		/// <summary>
		/// The wallet is saved before the wallets page is told about it.
		/// </summary>
		private void AddWallet()
		{
			var wallet = new Wallet { Name = NameEntryString, Address = AddressEntryString };
			PersistentDataManager.Instance.PersistentData.Wallets.Add(wallet);
			PersistentDataManager.Instance.SaveNow();

			MessagingCenter.Send(this, "WalletCreated", wallet);
		}

		private bool CanAddWallet()
		{
			return !string.IsNullOrWhiteSpace(NameEntryString) && !string.IsNullOrWhiteSpace(AddressEntryString);
		}
	}
}
