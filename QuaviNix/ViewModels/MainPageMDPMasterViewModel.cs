/*
 * Builds the side-menu model for the master-detail main page: a fixed, observable list of six
 * entries, each pairing a localized title with the page type to show. Ids run from 0 to 5 in menu
 * order.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;
using Microcharts;
using SkiaSharp;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Views;

namespace QuaviNix.ViewModels
{
    class MainPageMDPMasterViewModel : INotifyPropertyChanged
    {

        public ObservableCollection<MainPageMDPMenuItem> MenuItems { get; set; }
        
            public MainPageMDPMasterViewModel()
        {
            // Titles come from AppResources, so they follow the app's localization. TargetType
            // holds a page type rather than an instance, so no page is created here.
            MenuItems = new ObservableCollection<MainPageMDPMenuItem>(new[]
                {
                    new MainPageMDPMenuItem { Id = 0, Title = Localization.Resources.AppResources.Master_Prices, TargetType=typeof(PricesPage) },
                    new MainPageMDPMenuItem { Id = 1, Title = Localization.Resources.AppResources.Master_Calc, TargetType=typeof(CalculatorPage) },
                    new MainPageMDPMenuItem { Id = 2, Title = Localization.Resources.AppResources.Master_Charge, TargetType=typeof(ChargePage) },
                    new MainPageMDPMenuItem { Id = 3, Title = Localization.Resources.AppResources.Master_MyTickets, TargetType=typeof(OpenNodeTicketsPage) },
                    new MainPageMDPMenuItem { Id = 4, Title = Localization.Resources.AppResources.Master_MyWallets, TargetType=typeof(WalletsPage) },
                    new MainPageMDPMenuItem { Id = 5, Title = Localization.Resources.AppResources.Master_about, TargetType=typeof(AboutPage) },
                });
        }


        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name. With no subscribers the method
        /// returns without raising anything.
        /// </summary>
        void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
