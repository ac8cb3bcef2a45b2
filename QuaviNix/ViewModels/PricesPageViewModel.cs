/*
 * Backs the prices page: current bitcoin rates read from ExchangeModel, and a line chart of
 * historical prices for a chosen currency and number of recent points. Construction subscribes to
 * the exchange consumer's history-updated and busy-changed events, then starts both a rates
 * request and a history request. When history arrives, or when the range or currency changes,
 * CreateChart rebuilds the chart from the stored history. As a side effect, it sets the open,
 * close, high, low and change texts. Busy flags from rates and history are combined into one state
 * that enables or disables the refresh command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using SkiaSharp;
using Microcharts;
using QuaviNix.Helpers;
using System.Globalization;
using System.Linq;

using QuaviNix.Model;

namespace QuaviNix.ViewModels
{
    public class PricesPageViewModel : DetailPageViewModelBase
    {
        /// <summary>
        /// Every digit placeholder is optional, so values show group separators and up to eight
        /// decimals without padding, e.g. 12345.6 becomes "12,345.6" in a culture with comma
        /// grouping; the current culture is used, and a zero value formats as an empty string.
        /// </summary>
        const string changeFormat = "###,###,###,###,###,###,###.########";

        /// <summary>
        /// The null-conditional gives null while no rates response is stored, and "..." is shown in
        /// its place.
        /// </summary>
        public string BtcUsd { get { return ExchangeModel.SimpleAPIResponse?.Btc.Usd.ToString(changeFormat) ?? "..."; } }
        public string BtcEur { get { return ExchangeModel.SimpleAPIResponse?.Btc.Eur.ToString(changeFormat) ?? "..."; } }
        public string BtcVef { get { return ExchangeModel.SimpleAPIResponse?.Btc.Vef.ToString(changeFormat) ?? "..."; } }
        public string BtcVes { get { return ExchangeModel.SimpleAPIResponse?.Btc.Ves.ToString(changeFormat) ?? "..."; } }
        public string BtcArs { get { return ExchangeModel.SimpleAPIResponse?.Btc.Ars.ToString(changeFormat) ?? "..."; } }
        public string BtcLtc { get { return ExchangeModel.SimpleAPIResponse?.Btc.Ltc.ToString(changeFormat) ?? "..."; } }
        
        // Chart fields

        string _chartOpen;
        public string ChartOpen
        {
            get { return _chartOpen; }
            set
            {
                _chartOpen = value;
                OnPropertyChanged(nameof(ChartOpen));
            }
        }

        string _chartClose;
        public string ChartClose
        {
            get { return _chartClose; }
            set
            {
                _chartClose = value;
                OnPropertyChanged(nameof(ChartClose));
            }
        }

        string _chartMax;
        public string ChartMax
        {
            get { return _chartMax; }
            set
            {
                _chartMax = value;
                OnPropertyChanged(nameof(ChartMax));
            }
        }

        string _chartMin;
        public string ChartMin
        {
            get { return _chartMin; }
            set
            {
                _chartMin = value;
                OnPropertyChanged(nameof(ChartMin));
            }
        }

        string _chartChange;
        public string ChartChange
        {
            get { return _chartChange; }
            set
            {
                _chartChange = value;
                OnPropertyChanged(nameof(ChartChange));
            }
        }

        /// <summary>
        /// Number of most recent history points charted; 0 charts the whole history.
        /// </summary>
        private int _chartRange = 7;

        /// <summary>
        /// Handlers are attached before the requests start, so an early reply still reaches them.
        /// </summary>
        public PricesPageViewModel()
        {
            MyExchangeServiceConsumer.OnHistoricalUpdated += OnHistoricalUpdated;
            MyExchangeServiceConsumer.OnIsHistoricalBusyChanged += OnIsHistoricalBusyChanged;

            GetExchangeRatesCommand.Execute(null);
            GetHistoricalCommand.Execute(null);
        }

        /// <summary>
        /// IsPricesBusy derives from this flag, so its notification and the refresh command's
        /// enablement are raised here too.
        /// </summary>
        public override bool IsRatesBusy
        {
            get { return base.IsRatesBusy; }
            set
            {
                base.IsRatesBusy = value;
                OnPropertyChanged("IsPricesBusy");
                (GetPricesCommand as Command)?.ChangeCanExecute();
            }
        }

        /// <summary>
        /// The value comes from the consumer, so assigning this only announces that this flag and
        /// IsPricesBusy may have changed.
        /// </summary>
        public bool IsHistoricalBusy
        {
            get { return MyExchangeServiceConsumer.IsHistoricalBusy; }

            set
            {
                OnPropertyChanged("IsHistoricalBusy");
                OnPropertyChanged("IsPricesBusy");
                (GetPricesCommand as Command)?.ChangeCanExecute();
            }
        }

        public bool IsPricesBusy
        {
            get => IsRatesBusy || IsHistoricalBusy;
        }

        public bool HistoricalAvailable { get => ExchangeModel.HistoricalAPIResponse != null; }

        private Chart _historicChart;
        public Chart HistoricChart
        {
            get
            {
                return _historicChart;
            }
            set
            {
                _historicChart = value;
                OnPropertyChanged(nameof(HistoricChart));
            }
        }

        public int ChartRange
        {
            get
            {
                return _chartRange;
            }
            set
            {
                _chartRange = value;
                OnPropertyChanged(nameof(ChartRange));
                // Changing the range rebuilds the chart at once from the stored history, without a
                // new request.
                HistoricChart = CreateChart();
            }
        }

        private string _chartSelectedCurrency;
        public string ChartSelectedCurrency
        {
            get
            {
                return _chartSelectedCurrency;
            }
            set
            {
                // The first assignment, from null, only stores the currency, so a binding's
                // initial value builds no chart; e.g. an initial "USD" is stored, and a later
                // switch to "EUR" rebuilds.
                bool initializing = (_chartSelectedCurrency == null);
                _chartSelectedCurrency = value;
                if (!initializing)
                {
                    HistoricChart = CreateChart();
                }
            }
        }

        /// <summary>
        /// Returns an empty chart, leaving the text fields unchanged, when no history is stored or
        /// the currency is not one of the six handled codes.
        /// </summary>
        Chart CreateChart()
        {
            if (ExchangeModel.HistoricalAPIResponse != null)
            {
                SortedDictionary<string, string> history;

                switch (ChartSelectedCurrency)
                {
                    case "EUR":
                        history = ExchangeModel.HistoricalAPIResponse.BtcEur;
                        break;
                    case "USD":
                        history = ExchangeModel.HistoricalAPIResponse.BtcUsd;
                        break;
                    case "VEF":
                        history = ExchangeModel.HistoricalAPIResponse.BtcVef;
                        break;
                    case "VES":
                        history = ExchangeModel.HistoricalAPIResponse.BtcVes;
                        break;
                    case "ARS":
                        history = ExchangeModel.HistoricalAPIResponse.BtcArs;
                        break;
                    case "GBP":
                        history = ExchangeModel.HistoricalAPIResponse.BtcGbp;
                        break;
                    default:
                        return new LineChart();
                }

                IEnumerable<KeyValuePair<string, string>> historyInRange;
                if (ChartRange > 0)
                {
                    // Example: with 30 points and range 7, Skip(23) keeps the last 7 in key order;
                    // a range larger than the count gives a negative skip, which keeps every
                    // point.
                    historyInRange = history.Skip(history.Count - ChartRange);
                }
                else
                {
                    historyInRange = history;
                }

                var entries = new List<Microcharts.Entry>();
                // Starting from the extreme float values lets the first parsed point replace both
                // min and max.
                var min = new Microcharts.Entry(float.MaxValue);
                var max = new Microcharts.Entry(float.MinValue);

                foreach (var kvp in historyInRange)
                {
                    // Parsing with the invariant culture reads a stored "43210.5" the same on any
                    // device locale; values that fail to parse are left out of the chart and of
                    // min and max.
                    if (float.TryParse(kvp.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float pointValue))
                    {
                        var entry = new Microcharts.Entry(pointValue)
                        {
                            Color = SKColor.Parse("#D3B44E")
                        };
                        entries.Add(entry);
                        if (entry.Value < min.Value)
                        {
                            min = entry;
                        }
                        if (entry.Value > max.Value)
                        {
                            max = entry;
                        }
                    }
                }

                ChartMax = CurrencyUtils.FiatPretty(max.Value, false, 2);
                ChartMin = CurrencyUtils.FiatPretty(min.Value, false, 2);

                float closeV = 1;

                // An empty history gives no first or last value, so nothing parses.
                if (float.TryParse(historyInRange.FirstOrDefault().Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float openV) &&
                    float.TryParse(historyInRange.LastOrDefault().Value, NumberStyles.Float, CultureInfo.InvariantCulture, out closeV))
                {
                    ChartOpen = CurrencyUtils.FiatPretty(openV, false, 2);
                    ChartClose = CurrencyUtils.FiatPretty(closeV, false, 2);
                    // Example: open 100 and close 110 give 10, shown as "▲10%"; close 95 gives -5,
                    // shown as "▼-5%", since the sign stays in the number.
                    double changePercent = Math.Round((((closeV - openV) / openV) * 100), 2);
                    if (changePercent >= 0)
                        ChartChange = "▲";
                    else
                        ChartChange = "▼";

                    ChartChange += changePercent + "%";
                }
                else
                {
                    // Raw strings are shown when either end fails to parse; for an empty range,
                    // both are the null value of the default pair.
                    ChartOpen = historyInRange.FirstOrDefault().Value;
                    ChartClose = historyInRange.LastOrDefault().Value;
                    ChartChange = "";
                }

                float labelTextSize;
                // macOS and UWP get the smaller label size; Android, iOS and any other platform
                // use 34.
                switch (Device.RuntimePlatform)
                {
                    case Device.macOS:
                    case Device.UWP:
                        labelTextSize = 16.0f;
                        break;
                    case Device.Android:
                    case Device.iOS:
                    default:
                        labelTextSize = 34.0f;
                        break;
                }

                // Points are hidden and segments drawn straight; the empty SKColor gives a
                // transparent background.
                var chart = new LineChart
                {
                    Entries = entries,
                    PointMode = PointMode.None,
                    LineMode = LineMode.Straight,
                    Margin = 5,
                    BackgroundColor = SKColor.Empty,
                    LabelTextSize = labelTextSize,
                };

                return chart;
            }

            return new LineChart();
        }

		// Commands
		public ICommand GetHistoricalCommand
		{
			get
			{
				// Disabled while the consumer reports a history request in flight;
				// OnIsHistoricalBusyChanged re-checks this.
				return _getHistoricalCommand ?? (
						_getHistoricalCommand = new Command(
							async () =>
							{
								await MyExchangeServiceConsumer.GetHistoricalAsync();
							},
							() => !MyExchangeServiceConsumer.IsHistoricalBusy)
						);
			}
		}
		protected ICommand _getHistoricalCommand;

        /// <summary>
        /// The chart is rebuilt only when data is stored, but availability is announced either way
        /// so that dependent views update.
        /// </summary>
        public void OnHistoricalUpdated()
        {
            if (HistoricalAvailable)
            {
                HistoricChart = CreateChart();
            }
            OnPropertyChanged(nameof(HistoricalAvailable));
        }

        /// <summary>
        /// Called when the consumer's history request starts or ends; the assignment raises the
        /// busy notifications, and the range command is re-checked along with the fetch command.
        /// </summary>
        public void OnIsHistoricalBusyChanged(bool isBusy)
        {
            IsHistoricalBusy = isBusy;
            (GetHistoricalCommand as Command)?.ChangeCanExecute();
            (SetChartRangeCommand as Command)?.ChangeCanExecute();
        }

        /// <summary>
        /// Enabled only when neither rates nor history are loading; both busy setters re-check it.
        /// </summary>
        public ICommand GetPricesCommand
        {
            get
            {
                return _getPricesCommand ?? (
                           _getPricesCommand = new Command(
                               GetPrices,
                               () => !IsPricesBusy)
                       );
            }
        }
        ICommand _getPricesCommand;

        /// <summary>
        /// Starts both requests the same way the constructor does.
        /// </summary>
        void GetPrices()
        {
            GetExchangeRatesCommand.Execute(null);
            GetHistoricalCommand.Execute(null);
        }

        public ICommand SetChartRangeCommand
        {
            get
            {
                // Range buttons are enabled only while history is stored.
                return _setChartRangeCommand ?? (
                           _setChartRangeCommand = new Command(
                               SetChartRange,
                               (parameter) => HistoricalAvailable)
                       );
            }
        }
        ICommand _setChartRangeCommand;

        /// <summary>
        /// The parameter must be a numeric string such as "7" or "0"; a non-string parameter
        /// becomes null, and int.Parse throws on it.
        /// </summary>
        void SetChartRange(object parameter)
        {
            ChartRange = int.Parse(parameter as string);
        }
    }
}
