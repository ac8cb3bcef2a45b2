using System;
using System.Windows.Input;
using QuaviNix.Helpers;
using QuaviNix.Model;
using Localization.Resources;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
    class TicketAccountsPageViewModel : ViewModelBase
    {
        private OpenNodeConfiguration ONConfig
        {
            // Convenience property to avoid subsequent calls:
            // PresistentDataManager.Instance.PersistentData.OpenNodeConfig
            get { return PersistentDataManager.Instance.PersistentData.OpenNodeConfig; }
            // Passing null to OnPropertyChanged refreshes every bound property, since the key,
            // prefix and availability all derive from this config.
            set { PersistentDataManager.Instance.PersistentData.OpenNodeConfig = value; OnPropertyChanged(null);}
        }
        /*
         * Currently we only support one OpenNode setup at a time, so put the API
         * key and ID prefix right in our view model. Only one instance is ever
         * used at a time, so this makes it convenient to use in XAML.
         * */
        public string APIKeyString {
            get { return ONConfig == null ? "" : ONConfig.APIKey; }
        }

        public string IDPrefixEntryString {
            get { return ONConfig == null ? "" : ONConfig.IDPrefix; }
        }

        public bool OpenNodeConfigurationAvailable { 
            get { return ONConfig != null; }
        }

        private ICommand _removeOpenNodeDataCommand;
        public ICommand RemoveOpenNodeDataCommand
        {
            get
            {
                if (_removeOpenNodeDataCommand == null)
                {
                    _removeOpenNodeDataCommand = new Command(RemoveOpenNodeData);
                }
                return _removeOpenNodeDataCommand;
            }
        }

        private async void RemoveOpenNodeData()
        {
            if (await Application.Current.MainPage.DisplayAlert(
                AppResources.TicketAccounts_DeleteOpenNode,
                AppResources.TicketAccounts_DeleteOpenNodeAreYourSure,
                AppResources.TicketsAccounts_Remove,
                AppResources.TicketsAccounts_Cancel))
            {
                // Stored tickets are cleared together with the config so no tickets remain without
                // an account; the message lets other pages react to the removal.
                PersistentDataManager.Instance.PersistentData.OpenNodeTickets.Clear();
                ONConfig = null;
                MessagingCenter.Send(this, "OpenNodeConfigRemoved");
            }
        }

        public TicketAccountsPageViewModel()
        {
            // A newly saved config is already in persistent data, so refreshing all bindings is
            // enough to show it.
            MessagingCenter.Subscribe<EditOpenNodeAccountPageViewModel, OpenNodeConfiguration>(this, "NewOpenNodeConfig",
                (sender, info) => { OnPropertyChanged(null);}
            );
        }
    }
}
