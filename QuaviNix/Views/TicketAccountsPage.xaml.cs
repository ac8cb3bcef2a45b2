/*
 * Code-behind for a page whose click handler opens an account-editing page modally and whose tap
 * handler opens an external signup address outside the app.
 */
namespace QuaviNix.Views
{
    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketAccountsPage : ContentPage
    {
        public TicketAccountsPage()
        {
            InitializeComponent();
        }

        private async void EditOpenNode_Clicked(object sender, EventArgs e)
        {
            // Pushed modally, so the edit page covers this page until it is popped.
            await Navigation.PushModalAsync(new EditOpenNodeAccountPage());
        }

        private void OpenLinkOpenNode_Tapped(Object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://opennode.co/signup"));
        }
    }
}
