/*
 * Page code-behind that loads its compiled XAML and, from a settings handler, pushes a new
 * TicketAccountsPage onto the current navigation stack.
 */
using QuaviNix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateTicketPage : ContentPage
    {
        public CreateTicketPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void matches the event-handler signature.
        /// </summary>
        async void Settings_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TicketAccountsPage());
        }
    }
}
