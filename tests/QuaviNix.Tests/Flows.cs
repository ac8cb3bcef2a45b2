using System.Globalization;
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    /// <summary>
    /// Steps that several jobs begin with, done through the app's pages, and the prices in the
    /// stand-in rates service's data.
    /// </summary>
    public static class Flows
    {
        static readonly string[] RateLines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "rates.csv"));

        public const string LedgerWallet = "bc1qstubledgerwallet0one0000000000000000";
        public const string SmallLedgerWallet = "1StubLedgerWalletTwo9xQm4F2kZp7Lr3Vd8";
        public const string ApiKey = "3f2a9c1e-7b4d-4e8a-9c2f-1a2b3c4d5e6f";

        /// <summary>
        /// The day-by-day prices of a currency in the rates data, oldest first.
        /// </summary>
        public static double[] History(string currency)
        {
            int column = Array.IndexOf(RateLines[0].Split(','), currency);
            return RateLines.Skip(1).Select(line => double.Parse(line.Split(',')[column], CultureInfo.InvariantCulture)).ToArray();
        }

        public static double Rate(string currency) => History(currency).Last();

        public static Phone Phone => Phone.Instance;

        public static Wallet AddWallet(string name, string address)
        {
            var wallets = Phone.Home(AppResources.Master_MyWallets);
            Phone.Run(() => wallets.Tap(AppResources.Toolbar_AddWallet));
            var page = (AddWalletPage)Phone.Top;
            Phone.Run(() =>
            {
                page.FindByName<Entry>("NameEntry").Type(name);
                page.FindByName<Entry>("AddressEntry").Type(address);
                page.Button(AppResources.AW_CreateWalletButton).Tap();
            });
            Phone.WaitUntil(() => Phone.Top == wallets, "the wallets page");
            return Phone.Run(() => PersistentDataManager.Instance.PersistentData.Wallets.Last(wallet => wallet.Name == name));
        }

        public static Page OpenAccounts()
        {
            Phone.Run(() => CreateTicketPage().Tap(AppResources.Toolbar_Settings));
            return Phone.Top;
        }

        /// <summary>
        /// Saves the processor account through the accounts page and its edit page.
        /// </summary>
        public static Page SetAccount(string apiKey, string prefix = "")
        {
            var accounts = OpenAccounts();
            bool editing = Phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig != null);
            Phone.Run(() => accounts.Button(editing ? AppResources.TicketAccounts_Edit : AppResources.TicketAccounts_Add).Tap());
            var edit = (EditOpenNodeAccountPage)Phone.Top;
            Phone.Run(() =>
            {
                var entries = edit.Descendants().OfType<Entry>().ToList();
                entries[0].Type(apiKey);
                entries[1].Type(prefix);
                edit.Button(AppResources.ONConfig_Save).Tap();
            });
            Phone.WaitUntil(() => Phone.Top == accounts, "the accounts page");
            return accounts;
        }

        public static void RemoveAccount()
        {
            if (!Phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig != null))
                return;
            var accounts = OpenAccounts();
            Phone.Run(() => accounts.Button(AppResources.TicketAccounts_Remove).Tap());
            Phone.Answer(true, AppResources.TicketAccounts_DeleteOpenNode);
            Phone.WaitUntil(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig == null, "the account gone");
        }

        public static CreateTicketPage CreateTicketPage() => (CreateTicketPage)ChargeTab(1);

        /// <summary>
        /// Opens the charge section at its first page and chooses the tab.
        /// </summary>
        public static Page ChargeTab(int tab)
        {
            var page = Phone.Home(AppResources.Master_Charge);
            return Phone.Run(() =>
            {
                var tabs = (TabbedPage)page.Parent;
                tabs.CurrentPage = tabs.Children[tab];
                return tabs.CurrentPage;
            });
        }

        /// <summary>
        /// Fills an AmountInput: currency, premium and amount.
        /// </summary>
        public static void Fill(AmountInput input, string currency, string premium, string amount)
        {
            input.FindByName<Picker>("MyCurrencyPicker").SelectedItem = currency;
            input.FindByName<Entry>("PremiumEntry").Type(premium);
            input.FindByName<Entry>("MyAmountEntry").Type(amount);
        }

        /// <summary>
        /// Creates a ticket on the create ticket tab with the saved account; returns the page shown
        /// next (the ticket on success).
        /// </summary>
        public static Page CreateTicket(string amount, string description, string premium = "0")
        {
            var page = CreateTicketPage();
            Phone.Run(() =>
            {
                Fill(page.Find<AmountInput>(), "EUR", premium, amount);
                page.Find<Editor>().Type(description);
                page.Button(AppResources.CreateTicket_GenerateAndSaveTicket).Tap();
            });
            Phone.WaitUntil(() => !((QuaviNix.ViewModels.CreateTicketPageViewModel)page.BindingContext).IsPageBusy, "the processor");
            return Phone.Top;
        }

        /// <summary>
        /// The payer's part: the stand-in processor marks the order paid.
        /// </summary>
        public static void Pay(Guid ticketId)
        {
            using (var client = new HttpClient(new HttpClientHandler { UseProxy = false }))
                Assert.True(client.PostAsync("http://127.0.0.1:" + Phone.Services.Port + "/stub/pay/" + ticketId, null).Result.IsSuccessStatusCode);
        }
    }
}
