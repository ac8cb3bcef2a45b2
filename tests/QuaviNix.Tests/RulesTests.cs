/*
 * Checks the rules the jobs rest on. These are currency formatting and conversion with and without
 * rates, premium and amount checks in the amount input, reading rates JSON, hex colours, the order
 * of saved tickets, HTTP failures turned into HTTPServiceException, and the lightning expiry
 * label. Code that touches app state runs on the main thread through Phone.Run. WithoutRates
 * blanks the rates response there for the length of one piece of work.
 */
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Services;
using QuaviNix.ViewModels;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RulesTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// Runs the work on the main thread as it is before the first rates arrive.
        /// </summary>
        void WithoutRates(Action work) => phone.Run(() =>
        {
            // The current response is kept so the finally block restores it even when an assertion
            // throws; later tests need the rates back.
            var rates = ExchangeModel.SimpleAPIResponse;
            ExchangeModel.SimpleAPIResponse = null;
            try
            {
                work();
            }
            finally
            {
                ExchangeModel.SimpleAPIResponse = rates;
            }
        });

        [Fact]
        public void AmountsAreRoundedOrTruncatedAndConvertedOnlyWithRates()
        {
            // BTCPretty rounds to eight decimals by default (…79). With true it cuts off instead
            // (…78), and a negative value is cut toward zero as well.
            Assert.Equal("0.12345679", CurrencyUtils.BTCPretty(0.123456789));
            Assert.Equal("0.12345678", CurrencyUtils.BTCPretty(0.123456789, true));
            Assert.Equal("-0.12345678", CurrencyUtils.BTCPretty(-0.123456789, true));
            // FiatPretty keeps three decimals by default, rounding or, with true, cutting off. The
            // third argument sets the number of decimals, and 1234.5678 with 2 gives "1,234.57"
            // with a group separator.
            Assert.Equal("12.346", CurrencyUtils.FiatPretty(12.3456));
            Assert.Equal("12.340", CurrencyUtils.FiatPretty(12.3456, true));
            Assert.Equal("0.290", CurrencyUtils.FiatPretty(0.29, true));
            Assert.Equal("0.29000000", CurrencyUtils.BTCPretty(0.29, true));
            Assert.Equal("1,234.57", CurrencyUtils.FiatPretty(1234.5678, false, 2));

            phone.Run(() =>
            {
                // Each rate is the price of one bitcoin in that currency, so 100 EUR is 100
                // divided by the EUR rate, checked to 12 decimal places.
                Assert.Equal(100 / Flows.Rate("EUR"), CurrencyUtils.BTCFromCurrency(100, CurrencyType.EUR), 12);
                // The VEF member is checked against the VES column of the data scaled by 100000.
                Assert.Equal(2 * Flows.Rate("VES") * 100000, CurrencyUtils.CurrencyFromBTC(2, CurrencyType.VEF), 3);
                Assert.Equal(0.3, CurrencyUtils.BTCFromCurrency(0.3, CurrencyType.BTC));
                Assert.Equal((0.5 * Flows.Rate("ARS")).ToString("N3"), CurrencyUtils.PrettyStringFromBTC(0.5, CurrencyType.ARS));
            });
            WithoutRates(() =>
            {
                // With no rates, every conversion gives 0, even bitcoin to bitcoin.
                Assert.Equal(0, CurrencyUtils.BTCFromCurrency(100, CurrencyType.EUR));
                Assert.Equal(0, CurrencyUtils.CurrencyFromBTC(1, CurrencyType.BTC));
            });
            Assert.Equal(new[] { "VES", "EUR", "USD", "ARS" }, CurrencyUtils.AvailableFiatCurrencies);
        }

        [Fact]
        public void ThePremiumRaisesOrLowersTheBitcoinAmountAndBadInputIsFlagged()
        {
            // Tab 0 of the charge section is the payment link page, whose amount input is used
            // throughout this test.
            var input = phone.Run(() => Flows.ChargeTab(0).Find<AmountInput>());
            Label config = phone.Run(() => input.FindByName<Label>("ConfigLabel"));
            Entry premium = phone.Run(() => input.FindByName<Entry>("PremiumEntry"));
            double eur = Flows.Rate("EUR");

            // A premium of -5 on 200 EUR charges 190 EUR, so the bitcoin amount is 190 divided by
            // the EUR rate, and the config label reads "EUR - 5%".
            phone.Run(() => Flows.Fill(input, "EUR", "-5", "200"));
            Assert.Equal(190 / eur, phone.Run(() => input.BitcoinAmount), 12);
            Assert.Equal("EUR - 5%", phone.Run(() => config.Text));
            Assert.Equal((190 / eur).ToString("N8") + " BTC", phone.Run(() => input.InfoLabelText));

            // Each rejected premium turns the entry dark red, and the bitcoin amount falls back to
            // the unadjusted 200 EUR.
            foreach (var bad in new[] { "abc", "1,5" })
            {
                phone.Run(() => premium.Type(bad));
                Assert.Equal(Color.DarkRed, phone.Run(() => premium.TextColor));
                Assert.Equal(200 / eur, phone.Run(() => input.BitcoinAmount), 12);
            }
            // A rejected premium is not saved: the last good one stays.
            Assert.Equal(-5, phone.Run(() => PersistentDataManager.Instance.PersistentData.PremiumPercent));

            // A negative amount shows the wrong-amount text and makes AmountAvailable false.
            phone.Run(() => input.FindByName<Entry>("MyAmountEntry").Type("-3"));
            Assert.Equal(AppResources.Charge_WrongAmmount, phone.Run(() => input.InfoLabelText));
            Assert.False(phone.Run(() => input.AmountAvailable));

            // WithoutRates already runs on the main thread, so the views are used directly inside
            // it.
            WithoutRates(() =>
            {
                input.FindByName<Entry>("MyAmountEntry").Type("10");
                Assert.Equal(AppResources.Charge_ExchangeRatesUnavailable, input.InfoLabelText);
                Assert.Equal(0, input.BitcoinAmount);
            });
            // The premium is set back to 0 because every test shares one running app and its saved
            // premium.
            phone.Run(() => premium.Type("0"));
        }

        [Fact]
        public void FractionalLitecoinRatesAreRead()
        {
            // Fractional numbers inside the nested JSON objects are read into doubles.
            var rates = SimpleApiResponse.FromJson("{\"BTC\":{\"EUR\":90000.5,\"LTC\":1050.25},\"LTC\":{\"BTC\":0.00095}}");
            Assert.Equal(1050.25, rates.Btc.Ltc);
            Assert.Equal(0.00095, rates.Ltc.Btc);
        }

        [Fact]
        public void ColoursAreWrittenRedGreenBlue()
        {
            // GetHexString writes #RRGGBB; with true it appends the alpha byte, so opaque blue
            // gives #0000FFFF.
            Assert.Equal("#FF8000", Color.FromRgb(255, 128, 0).GetHexString());
            Assert.Equal("#0000FFFF", Color.Blue.GetHexString(true));
        }

        [Fact]
        public void SavedDataIsReadBackWithTheNewestTicketFirst()
        {
            // The tickets are added out of date order, so reading them back must sort them.
            var data = new AppPersistentData { ReferenceFiat = CurrencyType.USD };
            data.Wallets.Add(new Wallet { Name = "Kept", Address = Flows.LedgerWallet });
            data.OpenNodeTickets.Add(new OpenNodeLNTicket { Description = "old", Date = new DateTimeOffset(2026, 1, 2, 0, 0, 0, TimeSpan.Zero) });
            data.OpenNodeTickets.Add(new OpenNodeLNTicket { Description = "new", Date = new DateTimeOffset(2026, 3, 4, 0, 0, 0, TimeSpan.Zero) });
            data.OpenNodeTickets.Add(new OpenNodeLNTicket { Description = "middle", Date = new DateTimeOffset(2026, 2, 3, 0, 0, 0, TimeSpan.Zero) });

            var read = AppPersistentData.FromJson(data.ToJson());
            Assert.Equal(new[] { "new", "middle", "old" }, read.OpenNodeTickets.Select(ticket => ticket.Description));
            Assert.Equal(CurrencyType.USD, read.ReferenceFiat);
            Assert.Equal("Kept", read.Wallets.Single().Name);
        }

        [Fact]
        public void AFailedReplyAndARefusedConnectionBecomeHTTPServiceExceptions()
        {
            var notFound = Assert.Throws<HTTPServiceException>(() =>
                HttpService.GetAsync("https://api.blockcypher.com/v1/btc/main/addrs/1NoSuchAddress").GetAwaiter().GetResult()).ErrorInfo;
            Assert.True(notFound.IsServerError);
            Assert.Equal(System.Net.HttpStatusCode.NotFound, notFound.StatusCode);
            Assert.Equal("Not Found", notFound.ReasonPhrase);

            // With the services down, the connection itself fails, which is flagged as a client
            // exception and not as a server error.
            phone.WithServicesDown(() =>
            {
                var refused = Assert.Throws<HTTPServiceException>(() =>
                    new HttpExchangeService().GetRates().GetAwaiter().GetResult()).ErrorInfo;
                Assert.True(refused.IsHttpClientException);
                Assert.False(refused.IsServerError);
            });
        }

        [Fact]
        public void ALightningRequestShowsItsExpiryOrThatItExpired()
        {
            var ticket = new OpenNodeLNTicket { LNPayRequest = "lnbc1", LNPayRequestExpiration = DateTimeOffset.Now.AddMinutes(30).ToUnixTimeSeconds() };
            // ExpirationLabel is read again after each change to the ticket, so the view model
            // must work it out from the ticket on each read.
            var viewModel = new ViewTicketPageViewModel { Ticket = ticket };
            // An expiry 30 minutes ahead shows the expiry text followed by the local time of day.
            Assert.Equal(AppResources.ViewTicket_ExpirationTime + DateTimeOffset.FromUnixTimeSeconds(ticket.LNPayRequestExpiration).ToLocalTime().TimeOfDay, viewModel.ExpirationLabel);
            ticket.LNPayRequestExpiration = DateTimeOffset.Now.AddMinutes(-1).ToUnixTimeSeconds();
            Assert.Equal(AppResources.ViewTicket_Expired, viewModel.ExpirationLabel);
            // Without a payment request, the label is empty and the second QR is hidden, whatever
            // the expiry.
            ticket.LNPayRequest = null;
            Assert.Equal("", viewModel.ExpirationLabel);
            Assert.False(viewModel.IsSecondQRVisible);
        }
    }
}
