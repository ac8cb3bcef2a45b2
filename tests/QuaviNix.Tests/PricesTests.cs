using Localization.Resources;
using Microcharts.Forms;
using QuaviNix.Model;
using QuaviNix.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class PricesTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// Groups the integer digits in threes and keeps up to eight decimals, dropping trailing
        /// zeros.
        /// </summary>
        static string Price(double price) => price.ToString("###,###,###,###,###,###,###.########");

        /// <summary>
        /// The price is cast to float before two-decimal formatting, so the expected text carries
        /// the same precision loss as a value held as float.
        /// </summary>
        static string Chart(double price) => ((double)(float)price).ToString("N2");

        [Fact]
        public void RatesAndChartFollowRangeAndCurrency()
        {
            var page = phone.Home(AppResources.Master_Prices);
            var text = phone.Run(() => page.Text());
            foreach (var currency in new[] { "VES", "EUR", "USD", "ARS" })
                Assert.Contains(Price(Flows.Rate(currency)) + " |  BTC/" + currency, text);

            foreach (var (button, days) in new[] { ("30D", 30), ("7D", 7), ("Max", 0) })
            {
                var history = Flows.History("EUR");
                // A range of days keeps the newest entries of the oldest-first history; for 7 that
                // is the last seven. "Max" has 0 days and keeps the whole history.
                var shown = days > 0 ? history.Skip(history.Length - days).ToArray() : history;
                phone.Run(() => page.Button(button).Tap());
                phone.Run(() =>
                {
                    Assert.Equal(shown.Length, page.Find<ChartView>().Chart.Entries.Count());
                    Assert.Equal(Application.Current.Resources["primary-gold-color"], page.Button(button).BackgroundColor);
                    // 14D is checked when 7D is the tapped button, else 7D, so the button compared
                    // is never the tapped one.
                    Assert.Equal(Color.Default, page.Button(button == "7D" ? "14D" : "7D").BackgroundColor);
                    var labels = page.Text();
                    Assert.Contains(AppResources.Prices_Start + " | " + Chart(shown.First()), labels);
                    Assert.Contains(AppResources.Prices_End + " | " + Chart(shown.Last()), labels);
                    Assert.Contains(AppResources.Prices_Max + " | " + Chart(shown.Max()), labels);
                    Assert.Contains(AppResources.Prices_Min + " | " + Chart(shown.Min()), labels);
                    // The percent change is worked out on floats and rounded to two places. A
                    // first price of 100 and a last of 103 give ▲3%. A negative result gets ▼ and
                    // keeps its own minus sign.
                    double change = Math.Round(((float)shown.Last() - (float)shown.First()) / (float)shown.First() * 100, 2);
                    Assert.Contains(AppResources.Prices_Change + " | " + (change >= 0 ? "▲" : "▼") + change + "%", labels);
                });
            }

            // The chart's currency picker.
            phone.Run(() => page.FindByName<Picker>("CurrencyPicker").SelectedItem = "USD");
            Assert.Contains(AppResources.Prices_End + " | " + Chart(Flows.Rate("USD")), phone.Run(() => page.Text()));
            phone.Run(() => page.FindByName<Picker>("CurrencyPicker").SelectedItem = "EUR");

            // A currency without history gives an empty chart.
            phone.Run(() =>
            {
                // The real historical response is kept so that the finally block can restore it
                // and tap 7D again, leaving a full chart for later tests.
                var history = ExchangeModel.HistoricalAPIResponse;
                ExchangeModel.HistoricalAPIResponse = new HistoricalApiResponse { BtcEur = new SortedDictionary<string, string>() };
                try
                {
                    page.Button("7D").Tap();
                    Assert.Empty(page.Find<ChartView>().Chart.Entries);
                }
                finally
                {
                    ExchangeModel.HistoricalAPIResponse = history;
                    page.Button("7D").Tap();
                }
            });
        }

        [Fact]
        public void AnAlertTellsWhenPricesCannotBeHadAndRefreshBringsThemBack()
        {
            var page = phone.Home(AppResources.Master_Prices);
            var viewModel = (PricesPageViewModel)phone.Run(() => page.BindingContext);
            // Alerts queued by earlier work are cleared, so only alerts from this refresh are
            // waited on.
            phone.ForgetAlerts();
            phone.WithServicesDown(() =>
            {
                // phone.Tap waits until the refresh item is enabled, since a refresh may still be
                // running.
                phone.Tap(page, AppResources.Toolbar_Refresh);
                // The error alert is cancelled, and its message must be the connection error.
                Assert.Equal(AppResources.Error_ConnectionQuaviNix, phone.Answer(false, AppResources.Error_GettingPrices).Message);
                phone.WaitUntil(() => !viewModel.IsPricesBusy, "the refresh");
                Assert.Contains(AppResources.Prices_NoHistorical, phone.Run(() => page.Text()));
                // "..." stands in for the EUR price while no rates could be fetched.
                Assert.Equal("...", viewModel.BtcEur);
            });
            // By now the services are back on the same port, so this refresh must bring the
            // history back.
            phone.Tap(page, AppResources.Toolbar_Refresh);
            phone.WaitUntil(() => !viewModel.IsPricesBusy && viewModel.HistoricalAvailable, "the prices");
            Assert.DoesNotContain(AppResources.Prices_NoHistorical, phone.Run(() => page.Text()));
        }
    }
}
