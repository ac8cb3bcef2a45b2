/*
 * Tests the payment link tab of the charge section. Each test adds a wallet through Flows, fills
 * the amount input, picks that wallet and taps generate. It then compares the bitcoin: label on
 * the page with a link built from the latest price in the rates data, and checks the QR, copy and
 * share actions. Work on the app's views goes through Phone.Run.
 */
using Localization.Resources;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class PaymentLinkTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// Keeps up to eight decimals and drops trailing zeros, so 0.5 gives "0.5" and 0.123456789
        /// gives "0.12345679".
        /// </summary>
        static string Amount(double btc) => btc.ToString("0.########");

        PaymentLinkPage Generate(string walletName, string currency, string premium, string amount)
        {
            var page = (PaymentLinkPage)Flows.ChargeTab(0);
            phone.Run(() =>
            {
                Flows.Fill(page.Find<AmountInput>(), currency, premium, amount);
                var picker = page.FindByName<Picker>("WalletPicker");
                // Several wallets can share a name across tests, since AddWallet is called again
                // in each run, so the newest one with that name is chosen, as AddWallet also does.
                picker.SelectedItem = picker.ItemsSource.Cast<QuaviNix.Model.Wallet>().Last(wallet => wallet.Name == walletName);
                page.Button(AppResources.Charge_GenerateTicket).Tap();
            });
            return page;
        }

        /// <summary>
        /// The null-conditional check skips labels with no text; the first label starting with
        /// "bitcoin:" is taken as the link.
        /// </summary>
        string Link(Page page) => phone.Run(() => page.Find<Label>(label => label.Text?.StartsWith("bitcoin:") == true).Text);

        [Fact]
        public void GenerateGivesABitcoinLinkWithItsQRToCopyAndShare()
        {
            Flows.AddWallet("Shop till", Flows.SmallLedgerWallet);
            var page = Generate("Shop till", "EUR", "5", "100");
            // A premium of 5 on 100 EUR charges 105 EUR, worth 105 divided by the last EUR price
            // in bitcoin.
            double btc = 105 / Flows.Rate("EUR");
            // The message is URL-encoded "100 EUR +5%": a space becomes %20, + becomes %2B and %
            // becomes %25.
            Assert.Equal("bitcoin:" + Flows.SmallLedgerWallet + "?amount=" + Amount(btc) + "&message=100%20EUR%20%2B5%25", Link(page));
            phone.WaitUntil(() => page.Find<Frame>(frame => frame.HasShadow).Shown(), "the ticket shown");
            var qr = phone.Run(() => page.Find<QRForCharge>());
            Assert.NotNull(phone.Run(() => qr.FindByName<Image>("QRImage").Source));
            Assert.Contains("100.000 EUR", phone.Run(() => page.Text()));

            Assert.Contains("clipboard: " + Link(page), phone.Printed(() => phone.Run(() => qr.Button("\uf0c5").Tap())));
            Assert.Contains("share: " + AppResources.Charge_PleasePayWithLink + " " + Link(page), phone.Printed(() => phone.Run(() => qr.Button("\uf1e0").Tap())));
        }

        [Fact]
        public void TheLinkCarriesANegativePremiumAndNoAmountWithoutOne()
        {
            Flows.AddWallet("Market stall", Flows.LedgerWallet);
            var page = Generate("Market stall", "USD", "-2.5", "40");
            // A premium of -2.5 on 40 USD lowers the charge to 39 USD.
            Assert.Equal("bitcoin:" + Flows.LedgerWallet + "?amount=" + Amount(39 / Flows.Rate("USD")) + "&message=40%20USD%20-2.5%25", Link(page));
            // The returned page is not kept: the test expects ChargeTab(0) to give back the same
            // page, whose link now carries no query at all.
            Generate("Market stall", "BTC", "0", "");
            Assert.Equal("bitcoin:" + Flows.LedgerWallet, Link(page));
            var input = phone.Run(() => page.Find<AmountInput>());
            Assert.Equal(AppResources.Charge_PayerSaysQuantity, phone.Run(() => input.InfoLabelText));
        }
    }
}
