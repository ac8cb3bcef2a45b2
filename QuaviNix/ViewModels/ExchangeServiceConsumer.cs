/*
 * Singleton wrapper around the HTTP exchange service that fetches current rates and historical
 * data. Each result, or its error info, is stored in static ExchangeModel fields, and progress is
 * reported through events. Each fetch has its own busy flag: a call made while that flag is set
 * returns at once, and every change of the flag raises the matching busy event. After a fetch, the
 * updated event fires whether it succeeded or failed with an HTTPServiceException, so listeners
 * read ExchangeModel to tell which.
 */
using System;
using System.Threading.Tasks;
using QuaviNix.Model;
using QuaviNix.Services;

namespace QuaviNix.ViewModels
{
	public sealed class ExchangeServiceConsumer
	{
		/* events to report when data changes */
		public event DataUpdatedDelegate OnRatesUpdated;
		public event DataUpdatedDelegate OnHistoricalUpdated;

		public event IsBusyDelegate OnIsRateBusyChanged;
		public event IsBusyDelegate OnIsHistoricalBusyChanged;

		public event ErrorOccurredDelegate OnErrorOcurred;
		
		private bool _isRatesBusy;
		
		private bool _isHistoricalBusy;
		
		/* API to consume */
		IExchangeService ExchangeService = new HttpExchangeService();

		/* private constructor for singleton ( created once ). */
		ExchangeServiceConsumer() { }
		
		/// <summary>
		/// Created once when the type is initialized; the private constructor means this is the
		/// only instance.
		/// </summary>
		private static readonly ExchangeServiceConsumer _instance = new ExchangeServiceConsumer();

		/* public access to singleton instance */
		public static ExchangeServiceConsumer Instance
		{
			get { return _instance; }
		}

		/* if isRatesBusy changes */
		public bool IsRatesBusy
		{
			get { return _isRatesBusy; }
			private set { 
				_isRatesBusy = value;
				OnIsRateBusyChanged?.Invoke(value);
			}
		}

		/* if isHistoricalBusy changes */
		public bool IsHistoricalBusy
		{
			get { return _isHistoricalBusy; }
			private set
			{
				_isHistoricalBusy = value;
				OnIsHistoricalBusyChanged?.Invoke(value);
			}
		}

		/* commands the remote server */
		public async Task GetRatesAsync() {

			// The flag is checked and set before the await, so a second call during a request
			// returns without issuing another.
			if (IsRatesBusy) return;
			IsRatesBusy = true;
			
			try
			{
				var info = await ExchangeService.GetRates();
				ExchangeModel.SimpleAPIResponse = info;
				// Clearing the error on success keeps the model holding either a response or error
				// info, not both.
				ExchangeModel.SimpleResponseErrorInfo = null;
			}
			catch (HTTPServiceException ex)
			{
				ExchangeModel.SimpleAPIResponse = null;
				ExchangeModel.SimpleResponseErrorInfo = ex.ErrorInfo;
				// raise event
				OnErrorOcurred?.Invoke(ExchangeServiceCall.Rates);
			}

			// Raised before the busy flag clears, so handlers still see IsRatesBusy as true.
			OnRatesUpdated?.Invoke();
			IsRatesBusy = false;
		}

		public async Task GetHistoricalAsync()
		{
			if (IsHistoricalBusy) return;
			IsHistoricalBusy = true;
			try
			{
				var info = await ExchangeService.GetHistorical();
				ExchangeModel.HistoricalAPIResponse = info;
				ExchangeModel.HistoricalResponseErrorInfo = null;
			}
			catch (HTTPServiceException ex)
			{
				// Same pairing as for rates: on failure the response is cleared and only the error
				// info remains.
				ExchangeModel.HistoricalAPIResponse = null;
				ExchangeModel.HistoricalResponseErrorInfo = ex.ErrorInfo;
                // raise event
                OnErrorOcurred?.Invoke(ExchangeServiceCall.Historical);
			}
			OnHistoricalUpdated?.Invoke();
			IsHistoricalBusy = false;
		}
		
		public delegate void DataUpdatedDelegate();
		public delegate void IsBusyDelegate(bool isBusy);
		public delegate void ErrorOccurredDelegate(ExchangeServiceCall call);

		public enum ExchangeServiceCall
		{
			Rates,
			Historical,
		}
	}
}
