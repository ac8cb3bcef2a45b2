/*
 * Checks the side menu of the flyout main page. The test confirms its six entries and their order,
 * and that picking each entry puts a page of that entry's target type at the root of the detail
 * navigation. It also confirms that returning to a section gives back the page it showed before
 * instead of a new one.
 */
using Localization.Resources;
using QuaviNix.ViewModels;
using QuaviNix.Views;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class StartTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// The page at the root of the detail's navigation stack is the section that the menu last
        /// opened.
        /// </summary>
        Page Section => phone.Run(() => ((NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail).RootPage);

        [Fact]
        public void TheSideMenuOpensEachSectionOverThePricesAndASectionKeepsItsStack()
        {
            var menu = phone.Run(() => ((MainPageMDPMaster)((FlyoutPage)Application.Current.MainPage).Flyout).ListView.ItemsSource
                .Cast<MainPageMDPMenuItem>().ToArray());
            Assert.Equal(new[] { "Prices", "Calc", "Charge", "My tickets", "My Wallets", "About" }, menu.Select(item => item.Title));
            var prices = phone.Open(AppResources.Master_Prices);
            Assert.IsType<PricesPage>(prices);
            foreach (var item in menu)
            {
                phone.Open(item.Title);
                Assert.IsType(item.TargetType, Section);
            }

            // Flows.OpenAccounts leaves the accounts page in the Charge section. Reopening Charge
            // must therefore return that same page, just as Prices returns its first page.
            var accounts = Flows.OpenAccounts();
            Assert.IsType<TicketAccountsPage>(accounts);
            Assert.Same(prices, phone.Open(AppResources.Master_Prices));
            Assert.Same(accounts, phone.Open(AppResources.Master_Charge));
        }
    }
}
