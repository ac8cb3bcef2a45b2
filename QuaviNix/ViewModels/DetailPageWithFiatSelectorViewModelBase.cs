/*
 * Adds a fiat currency choice that is written through to the persisted reference fiat whenever the
 * string parses as a CurrencyType, ignoring case.
 */
using System;
using QuaviNix.Helpers;

namespace QuaviNix.ViewModels
{
	public class DetailPageWithFiatSelectorViewModelBase: DetailPageViewModelBase
    {
		protected string _fiatSelected;

		public string FiatSelected
		{
			get { return _fiatSelected; }
			set
			{
				_fiatSelected = value;
				if (Enum.TryParse(_fiatSelected, true, out CurrencyType ct))
				{
					PersistentDataManager.Instance.PersistentData.ReferenceFiat = ct;
				}
				OnPropertyChanged(nameof(FiatSelected));
			}
		}

		public void RefreshFiatSelected()
		{
			// Going through the setter also raises the change notification and writes the same
			// value back.
			FiatSelected = PersistentDataManager.Instance.PersistentData.ReferenceFiat.ToString();
		}
	}
}
