/*
 * Covers the My Wallets section. It checks two wallets' confirmed and unconfirmed balances in BTC
 * and the picked fiat, and that the busy flag changes on the main thread during a refresh. It also
 * covers removal after a confirm, opening a wallet's transactions, the add-wallet form filled by
 * the QR scanner, and the alert for an address the blockchain service cannot find. Fiat is shared
 * with TransactionsTests and derives expected fiat text from a BTC amount and Flows.Rate.
 */
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.ViewModels;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;
using ZXing;

namespace QuaviNix.Tests
{
    public class WalletsTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// Multiplies BTC by the currency's rate and formats three decimals with group separators
        /// in the current culture. For example, 0.001 BTC at a rate of 50000 gives "50.000 USD".
        /// </summary>
        public static string Fiat(double btc, string currency) => (btc * Flows.Rate(currency)).ToString("N3") + " " + currency;

        [Fact]
        public void SavedWalletsShowTheirBalancesInBTCAndTheChosenFiatAndOneIsRemovedAfterAConfirm()
        {
            var one = Flows.AddWallet("Savings", Flows.LedgerWallet);
            var two = Flows.AddWallet("Tips", Flows.SmallLedgerWallet);
            var page = phone.Home(AppResources.Master_MyWallets);
            var viewModel = (WalletsPageViewModel)phone.Run(() => page.BindingContext);
            // Picking USD must also be stored as the reference fiat, which is checked after the
            // refresh.
            phone.Run(() => page.FindByName<CurrencyPicker>("CurrencyPicker").SelectedItem = "USD");
            // The main thread's id is taken inside phone.Run. Each IsPageBusy change is then
            // recorded with the id of the thread that raised it, in a concurrent bag because
            // changes can come from any thread.
            int mainThread = phone.Run(() => Environment.CurrentManagedThreadId);
            var busyThreads = new System.Collections.Concurrent.ConcurrentBag<int>();
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(viewModel.IsPageBusy))
                    busyThreads.Add(Environment.CurrentManagedThreadId);
            };
            phone.Tap(page, AppResources.Toolbar_Refresh);
            phone.WaitUntil(() => !viewModel.IsPageBusy, "the balances");
            // The busy state reaches the view on the main thread.
            Assert.NotEmpty(busyThreads);
            Assert.All(busyThreads, thread => Assert.Equal(mainThread, thread));
            var list = phone.Run(() => page.Find<ListView>());
            string Row(Wallet wallet) => phone.Run(() => list.Cells().Single(cell => cell.BindingContext == wallet).Text());

            // Savings has an unconfirmed amount and so shows a second BTC and fiat pair. Tips has
            // none, and its row must not mention an unconfirmed balance.
            Row(one).Shows("Savings | " + AppResources.Wallet_Balance + " | 0.02225000 BTC | " + Fiat(0.02225, "USD") + " | "
                + AppResources.Wallet_UnconfirmedBalance + " | 0.00100000 BTC | " + Fiat(0.001, "USD"));
            Row(two).Shows("Tips | " + AppResources.Wallet_Balance + " | 0.01325000 BTC | " + Fiat(0.01325, "USD"));
            Assert.DoesNotContain(AppResources.Wallet_UnconfirmedBalance, Row(two));
            Assert.Equal(CurrencyType.USD, phone.Run(() => PersistentDataManager.Instance.PersistentData.ReferenceFiat));

            phone.Run(() => list.SelectedItem = two);
            phone.Tap(page, AppResources.Toolbar_RemoveWallet);
            // Declining keeps the wallet. The confirm message is formatted with the selected
            // wallet's name.
            Assert.Equal(string.Format(AppResources.Wallet_AboutToRemoveWallet, "Tips"), phone.Answer(false, AppResources.Wallet_RemoveWallet).Message);
            Assert.Contains(two, viewModel.Wallets);
            phone.Tap(page, AppResources.Toolbar_RemoveWallet);
            phone.Answer(true, AppResources.Wallet_RemoveWallet);
            // After the confirm is accepted, the list is polled until Tips is gone, and Savings
            // must still be stored.
            phone.WaitUntil(() => !viewModel.Wallets.Contains(two), "the wallet removed");
            Assert.Contains(one, phone.Run(() => PersistentDataManager.Instance.PersistentData.Wallets));

            phone.Run(() => list.SelectedItem = one);
            phone.Tap(page, AppResources.Toolbar_Transactions);
            // Transactions opens for the selected wallet, so its view model must hold that same
            // Wallet object.
            Assert.Same(one, phone.Run(() => ((TransactionsPageViewModel)phone.Top.BindingContext).Wallet));
        }

        [Fact]
        public void AScannedAddressLosesItsBitcoinPrefixAndALeftFormAsksFirst()
        {
            var wallets = phone.Home(AppResources.Master_MyWallets);
            phone.Tap(wallets, AppResources.Toolbar_AddWallet);
            var page = (AddWalletPage)phone.Top;
            var create = phone.Run(() => page.Button(AppResources.AW_CreateWalletButton));
            phone.Run(() => page.FindByName<Entry>("NameEntry").Type("Scanned"));
            // A name alone leaves Create disabled. It becomes enabled only once the scan fills the
            // address.
            Assert.False(phone.Run(() => create.IsEnabled));

            phone.Run(() => page.Button("\uf029").Tap());
            var scanner = (ZXing.Net.Mobile.Forms.ZXingScannerPage)phone.Top;
            // The result is fed to the scanner as a read QR code. The form must receive the
            // address without its bitcoin: prefix after the scanner page closes.
            scanner.Scan(new Result("bitcoin:" + Flows.SmallLedgerWallet, null, null, BarcodeFormat.QR_CODE));
            phone.WaitUntil(() => phone.Top == page, "the scanner closed");
            Assert.Equal(Flows.SmallLedgerWallet, phone.Run(() => page.FindByName<Entry>("AddressEntry").Text));
            Assert.True(phone.Run(() => create.IsEnabled));

            phone.Run(() => page.Button(AppResources.AW_CancelButton).Tap());
            // Cancelling a filled form asks first. Declining stays on the form, and accepting
            // returns to the wallets page without storing the wallet.
            Assert.Equal(AppResources.AW_Dialog_WantBack, phone.Answer(false, AppResources.AW_Dialog_WalletNotAdded).Message);
            Assert.Same(page, phone.Top);
            phone.Run(() => page.Button(AppResources.AW_CancelButton).Tap());
            phone.Answer(true, AppResources.AW_Dialog_WalletNotAdded);
            phone.WaitUntil(() => phone.Top == wallets, "the wallets page");
            Assert.DoesNotContain(phone.Run(() => PersistentDataManager.Instance.PersistentData.Wallets), wallet => wallet.Name == "Scanned");
        }

        [Fact]
        public void AnAddressTheBlockchainServiceDoesNotKnowIsAlerted()
        {
            // Old alerts are dropped so that the alert answered next is the one raised for this
            // address.
            phone.ForgetAlerts();
            Flows.AddWallet("Typo", "1NotInTheLedger");
            var alert = phone.Answer(false, AppResources.Error_WalletDetails);
            Assert.Equal(AppResources.Wallet_ErrorWalletDetailsUnavailable, alert.Message);
        }
    }
}
