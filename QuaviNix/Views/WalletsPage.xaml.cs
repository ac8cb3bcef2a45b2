/*
 * Code-behind for a Xamarin.Forms page that lists wallets: one button opens an add-wallet page
 * modally, another pushes a transactions page for the list's selected wallet, and each appearance
 * refreshes the bound view model.
 */
using QuaviNix.Model;
using QuaviNix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WalletsPage : ContentPage
	{
		public WalletsPage()
		{
            InitializeComponent();
		}

        async void AddWallet_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new AddWalletPage());
        }

        async void WalletInfo_Clicked(System.Object sender, System.EventArgs e)
        {
            // The selected list item is cast to Wallet with `as`, so anything else passes null.
            await Navigation.PushAsync(new TransactionsPage(WalletListView.SelectedItem as Wallet));
        }

        /// <summary>
        /// This also runs on returning from either pushed page, so both refreshes repeat then.
        /// </summary>
        protected override void OnAppearing()
        {
            WalletsPageViewModel viewModel = BindingContext as WalletsPageViewModel;

            viewModel.RefreshFiatSelected();

            viewModel.RefeshPageState();
        }
	}
}
