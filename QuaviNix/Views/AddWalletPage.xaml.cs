/*
 * A modal page for entering a wallet name and address, where the address can also be filled by
 * scanning a QR code. Cancel and the hardware back button ask for confirmation only when either
 * entry holds text. The scanner opens as a second modal page, and a scan result closes it and
 * writes the code into the address entry.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using Localization.Resources;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddWalletPage : ContentPage
    {
        public AddWalletPage()
        {
            InitializeComponent();
        }

        async void CancelButton_ClickedAsync(object sender, EventArgs e)
        {
            await GoBack();
        }

        /// <summary>
        /// Returning true consumes the press so the page stays open while the confirmation dialog
        /// in GoBack decides; when both entries are empty, the default back handling runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (IsScreenEmpty())
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                // Not awaited, because this override must return synchronously.
                GoBack();
                return true;
            }
        }

        private bool IsScreenEmpty()
        {
            // Whitespace counts as text, so an entry holding only a space still triggers the
            // confirmation.
            return (String.IsNullOrEmpty(NameEntry.Text) && String.IsNullOrEmpty(AddressEntry.Text));
        }

        private async Task GoBack()
        {
            Boolean wantGoBack = false;
            if (IsScreenEmpty())
            {
                wantGoBack = true;
            } else
            {
                // DisplayAlert returns true for the accept (yes) button and false for the cancel
                // (no) button.
                wantGoBack = await DisplayAlert(AppResources.AW_Dialog_WalletNotAdded, AppResources.AW_Dialog_WantBack, AppResources.AW_Dialog_Yes, AppResources.AW_Dialog_No);
            }
            if (wantGoBack)
            {
                await Navigation.PopModalAsync();
            }
        }

        async void CreateButton_ClickedAsync(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        async void QRButton_ClickedAsync(object sender, EventArgs e)
        {
            var abortButton = new Button
            {
                Text = AppResources.AW_QRCancelButton,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var scanPage = new ZXingScannerPage(null, abortButton);
            abortButton.Clicked += (b, v) =>
            {
                // Scanning stops before the pop so no further results arrive while the page
                // closes.
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(() => Navigation.PopModalAsync());
            };

            scanPage.OnScanResult += (result) => {

                // Stop scanning & navigate away
                scanPage.IsScanning = false;
                // The scan callback is not assumed to run on the UI thread, so navigation and the
                // entry update are marshalled onto it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopModalAsync();

                    // Strip the bitcoin: if it is there & put it in the address entry
                    var bitcoinAdress = result.Text;
                    if (bitcoinAdress.StartsWith("bitcoin:"))
                    {
                        // Eight is the length of "bitcoin:", so "bitcoin:xyz?amount=1" becomes "xyz".
                        bitcoinAdress = bitcoinAdress.Substring(8).Split('?')[0];
                    }
                    // A code without the prefix goes into the entry unchanged.
                    AddressEntry.Text = bitcoinAdress;
                });
            };
            await Navigation.PushModalAsync(scanPage);
        }
    }
}
