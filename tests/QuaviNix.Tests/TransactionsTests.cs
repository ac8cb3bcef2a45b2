/*
 * Checks a wallet's transactions page. It reads the header's name, address and balances in BTC and
 * the chosen fiat, the order and content of transaction rows, and the colors of a row's icons. It
 * also checks that a refresh keeps the same rows, and that an address with no history shows the
 * empty hint. OpenTransactions selects the wallet in My Wallets, opens Transactions from the
 * toolbar and waits until the view model is no longer busy. Every check of loaded content relies
 * on that wait.
 */
using Localization.Resources;
using QuaviNix.Model;
using QuaviNix.ViewModels;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class TransactionsTests
    {
        readonly Phone phone = Phone.Instance;

        Page OpenTransactions(Wallet wallet)
        {
            var wallets = phone.Home(AppResources.Master_MyWallets);
            phone.Run(() => wallets.Find<ListView>().SelectedItem = wallet);
            phone.Tap(wallets, AppResources.Toolbar_Transactions);
            var page = phone.Top;
            phone.WaitUntil(() => !((TransactionsPageViewModel)page.BindingContext).IsPageBusy, "the transactions");
            return page;
        }

        /// <summary>
        /// Builds expected row text by parsing a UTC timestamp, converting it to local time and
        /// formatting it with a standard pattern such as "d" (short date) or "t" (short time).
        /// </summary>
        static string When(string time, string format) => DateTimeOffset.Parse(time).ToLocalTime().DateTime.ToString(format);

        [Fact]
        public void AWalletsBalanceAndTransactionsShowTypeStatusDateAndAmounts()
        {
            var wallet = Flows.AddWallet("Ledger", Flows.LedgerWallet);
            var page = OpenTransactions(wallet);
            // Picking EUR sets the fiat for the converted amounts checked below.
            phone.Run(() => page.FindByName<CurrencyPicker>("CurrencyPicker").SelectedItem = "EUR");
            phone.Run(() => page.Text()).Shows("Ledger | " + Flows.LedgerWallet + " | " + AppResources.ResourceManager.GetString("Toolbar_Balance") + " | 0.02225000 BTC | "
                + WalletsTests.Fiat(0.02225, "EUR") + " | " + AppResources.Wallet_UnconfirmedBalance + " | 0.00100000 BTC");

            var rows = phone.Run(() => page.Find<ListView>().Cells().Select(cell => cell.Text()).ToList());
            // Rows are read in list order, so the order checks below rely on it.
            Assert.Equal(6, rows.Count);
            // Unconfirmed first: received, spent, then a double spend; then the confirmed ones.
            Assert.Equal("\uf063 | \uf017 | " + When("2026-12-12T20:31:07Z", "d") + " | " + When("2026-12-12T20:31:07Z", "t") + " | 0.00150000 BTC | " + WalletsTests.Fiat(0.0015, "EUR"), rows[0]);
            Assert.StartsWith("\uf062 | \uf017 | ", rows[1]);
            Assert.StartsWith("\uf063 | \uf00d | ", rows[2]);
            Assert.Equal("\uf062 | \uf00c | " + When("2026-10-12T17:40:02Z", "d") + " | " + When("2026-10-12T17:40:02Z", "t") + " | 0.00400000 BTC | " + WalletsTests.Fiat(0.004, "EUR"), rows[4]);
            // Takes the first two labels of the second row's view, which are its icons, and
            // compares their text colors.
            var icons = phone.Run(() => page.Find<ListView>().Cells().Cast<ViewCell>().Skip(1).First().View.Descendants().OfType<Label>().Take(2).Select(label => label.TextColor).ToArray());
            Assert.Equal(new[] { Color.Red, Color.Orange }, icons);

            phone.Tap(page, AppResources.Toolbar_Refresh);
            phone.WaitUntil(() => !((TransactionsPageViewModel)page.BindingContext).IsPageBusy, "the refresh");
            // A refresh must not add rows; the count stays six.
            Assert.Equal(6, phone.Run(() => page.Find<ListView>().Cells().Count()));
        }

        [Fact]
        public void AnAddressWithNoHistoryShowsNoTransactions()
        {
            // Alerts are cleared before and after so that any alert raised while adding this
            // address does not spill into other tests.
            phone.ForgetAlerts();
            var wallet = Flows.AddWallet("Fresh", "1FreshAddressWithNoHistory");
            var page = OpenTransactions(wallet);
            // The empty list shows the shrug label followed by the no-transactions text.
            phone.Run(() => page.Text()).Shows("¯\\_(ツ)_/¯ | " + AppResources.Wallet_NoTransactions);
            phone.ForgetAlerts();
        }
    }
}
