/*
 * Base for detail pages that share the singleton exchange-rate consumer. Its constructor
 * subscribes to the consumer's update and busy events, and it exposes a command that fetches
 * rates, enabled only while no fetch is running.
 */
using System;
using System.Windows.Input;
using QuaviNix.Services;
using Xamarin.Forms;

namespace QuaviNix.ViewModels
{
	public class DetailPageViewModelBase : ViewModelBase
	{
		protected ICommand _getExchangeRatesCommand;

		protected ExchangeServiceConsumer MyExchangeServiceConsumer = ExchangeServiceConsumer.Instance;
		
		public DetailPageViewModelBase() : base()
		{
			// Get feedback from the remote service.
			MyExchangeServiceConsumer.OnRatesUpdated += OnRatesUpdated;
			MyExchangeServiceConsumer.OnIsRateBusyChanged += OnIsRatesBusyChanged;
		}

		public virtual bool IsRatesBusy
		{
			get { return MyExchangeServiceConsumer.IsRatesBusy; }
			// The assigned value is ignored; the getter always reads the consumer, so setting this
			// only raises the change notification.
			set
			{ 
				OnPropertyChanged(nameof(IsRatesBusy));
			}
		}

		public ICommand GetExchangeRatesCommand
		{
			get { return _getExchangeRatesCommand ?? (_getExchangeRatesCommand = new Command(async () => await MyExchangeServiceConsumer.GetRatesAsync(), () => { return !MyExchangeServiceConsumer.IsRatesBusy; })); }
		}

		/*** event interface ***/

		public virtual void OnRatesUpdated()
		{
			// A null property name signals that every property changed, so all rate-dependent
			// bindings reread.
			OnPropertyChanged(null);
		}

		public void OnIsRatesBusyChanged(bool isBusy)
		{
			((Command)GetExchangeRatesCommand).ChangeCanExecute();
			IsRatesBusy = isBusy;
		}

	}
}
