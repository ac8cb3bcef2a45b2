using QuaviNix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenNodeTicketsPage : ContentPage
    {
        public OpenNodeTicketsPage()
        {
            InitializeComponent();
        }

        async void ViewTicket_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ViewTicketPage((BindingContext as OpenNodeTicketsPageViewModel).SelectedTicket));
        }

        /// <summary>
        /// Runs on every return to this page, so a ticket created or removed elsewhere updates the
        /// empty-list hint and the commands.
        /// </summary>
        protected override void OnAppearing()
        {
            (BindingContext as OpenNodeTicketsPageViewModel).UpdatePageStatus();
        }
    }
}
