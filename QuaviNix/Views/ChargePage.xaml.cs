/*
 * Tabbed page that, once constructed, listens for newly created tickets and pushes a page showing
 * each one onto its navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChargePage : TabbedPage
    {
        public ChargePage()
        {
            InitializeComponent();

            // Only messages whose sender is a CreateTicketPageViewModel and whose payload is an
            // AbstractTicket reach this handler.
            MessagingCenter.Subscribe<ViewModels.CreateTicketPageViewModel, Model.AbstractTicket>(this, "NewTicketCreated", async (sender, ticket) =>
            {
                await base.Navigation.PushAsync(new ViewTicketPage(ticket));
            });
        }
    }
}
