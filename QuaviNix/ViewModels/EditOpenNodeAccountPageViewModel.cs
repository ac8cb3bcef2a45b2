/*
 * Edits the stored OpenNode configuration. The entry fields start from the current configuration
 * if one exists. The update command, enabled only for a well-formed API key, replaces the
 * persisted configuration, saves it and broadcasts "NewOpenNodeConfig" so the ticket page can
 * re-enable its command.
 */
using System;
using System.Windows.Input;
using QuaviNix.Helpers;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
	public class EditOpenNodeAccountPageViewModel : ViewModelBase
	{
		private string _APIKeyString = "";
		private string _IDPrefixString = "";

		/// <summary>
		/// Read once when the view model is created; the constructor uses it only to prefill the
		/// entries.
		/// </summary>
		private OpenNodeConfiguration Config = PersistentDataManager.Instance.PersistentData.OpenNodeConfig;

		private ICommand _updateConfigDataCommand;

		public string APIKeyEntryString
		{
			get { return _APIKeyString; }
			set
			{
				_APIKeyString = value;
				((Command)UpdateConfigDataCommand).ChangeCanExecute();
			}
		}

		public string IDPrefixEntryString
		{
			get { return _IDPrefixString; }
			set
			{
				// The ID prefix is not validated, so changing it does not re-query the command.
				_IDPrefixString = value;
			}
		}


		public EditOpenNodeAccountPageViewModel()
		{
			if (Config != null)
			{
				// editing
				_APIKeyString = Config.APIKey;
				_IDPrefixString = Config.IDPrefix;
			}
		}

		public ICommand UpdateConfigDataCommand
		{
			get { return _updateConfigDataCommand ?? (_updateConfigDataCommand = new Command(UpdateConfigData, CanUpdateConfigData)); }
		}

		private void UpdateConfigData()
		{

			// A new object replaces the stored one rather than modifying Config.
			var config = new OpenNodeConfiguration
			{
				APIKey = APIKeyEntryString,
				IDPrefix = IDPrefixEntryString
			};

			// save data

			PersistentDataManager.Instance.PersistentData.OpenNodeConfig = config;
			PersistentDataManager.Instance.SaveNow();

			// notify page

			MessagingCenter.Send(this, "NewOpenNodeConfig", config);
		}

		private bool CanUpdateConfigData()
		{
			// Length is checked on the string with dashes: a 36-character key in 8-4-4-4-12 hex
			// groups passes, while the same 32 hex digits without dashes fail the length test.
			return (!String.IsNullOrWhiteSpace(APIKeyEntryString)) 
				&& APIKeyEntryString.Replace("-","").IsHexString() 
				&& APIKeyEntryString.Length == 36;
		}


	}
}
