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

        [Fact]
        public void TheSideMenuOpensEachSectionOverThePricesAndKeepsItsStack()
        {
            var titles = phone.Run(() => ((MainPageMDPMaster)((FlyoutPage)Application.Current.MainPage).Flyout).ListView.ItemsSource
                .Cast<MainPageMDPMenuItem>().Select(item => item.Title).ToArray());
            Assert.Equal(new[] { "Prices", "Calc", "Charge", "My tickets", "My Wallets", "About" }, titles);
            var prices = phone.Open(AppResources.Master_Prices);
            Assert.IsType<PricesPage>(prices);

            Assert.IsType<CalculatorPage>(phone.Open(AppResources.Master_Calc));
            Assert.IsType<PaymentLinkPage>(phone.Open(AppResources.Master_Charge));
            Assert.IsType<OpenNodeTicketsPage>(phone.Open(AppResources.Master_MyTickets));
            Assert.IsType<AboutPage>(phone.Open(AppResources.Master_about));
            var wallets = phone.Open(AppResources.Master_MyWallets);
            Assert.IsType<WalletsPage>(wallets);

            // A page pushed in a section is still on top when the section is chosen again.
            phone.Run(() => wallets.Navigation.PushAsync(new AboutPage()));
            phone.Open(AppResources.Master_Prices);
            Assert.Same(prices, phone.Top);
            Assert.IsType<AboutPage>(phone.Open(AppResources.Master_MyWallets));
            phone.Run(() => wallets.Navigation.PopAsync());
            Assert.Same(wallets, phone.Top);
        }
    }
}
