/*
 * Builds a ticket page and gives it a view model holding the ticket, but only for OpenNodeLNTicket
 * tickets.
 */
using QuaviNix.Model;
using QuaviNix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewTicketPage : ContentPage
	{
        public ViewTicketPage(AbstractTicket ticket)
        {
            InitializeComponent();
            // Other ticket kinds get no BindingContext from this constructor.
            if (ticket is OpenNodeLNTicket)
            {
                BindingContext = new ViewTicketPageViewModel();
                (BindingContext as ViewTicketPageViewModel).Ticket = ticket;
            }
        }
    }
}
