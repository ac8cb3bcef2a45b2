/*
 * Xamarin.Forms page that passes its wallet to the view model once when built and refreshes the
 * view model's fiat selection each time it appears.
 */
using QuaviNix.Model;
using QuaviNix.ViewModels;
using Xamarin.Forms;

namespace QuaviNix.Views
{
    public partial class TransactionsPage : ContentPage
    {
        public TransactionsPage(Wallet wallet)
        {
            InitializeComponent();
            (this.BindingContext as TransactionsPageViewModel).InitializeViewModel(wallet);
        }

        /// <summary>
        /// Runs on every appearance, including returns from other pages, unlike the constructor.
        /// </summary>
        protected override void OnAppearing()
        {
            ((TransactionsPageViewModel)this.BindingContext).RefreshFiatSelected();
        }
    }
}
