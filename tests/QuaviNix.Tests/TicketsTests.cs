/*
 * Exercises the My Tickets list: ticket order and row text, a status refresh after payment, the
 * view and remove toolbar items, and refreshes that fail or get an order with no data.
 * Flows.CreateTicket returns a ViewTicketPage whose TicketStatusLabel holds the new ticket, and
 * rows are matched to tickets by their cell's binding context. The processor's orders are reached
 * through phone.Services, so a test can blank one order and put it back.
 */
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.ViewModels;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class TicketsTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void SavedTicketsShowTheirStatusAndAreRefreshedViewedAndRemoved()
        {
            Flows.SetAccount(Flows.ApiKey);
            var first = ((ViewTicketPage)Flows.CreateTicket("12", "First order")).Find<TicketStatusLabel>().Ticket;
            var second = ((ViewTicketPage)Flows.CreateTicket("30", "Second order")).Find<TicketStatusLabel>().Ticket;
            var page = phone.Home(AppResources.Master_MyTickets);
            var list = phone.Run(() => page.Find<ListView>());
            var viewModel = (OpenNodeTicketsPageViewModel)phone.Run(() => page.BindingContext);
            // Finds the one cell bound to that ticket and returns its visible text, so checks do
            // not depend on row position.
            string Row(AbstractTicket ticket) => phone.Run(() => list.Cells().Single(cell => cell.BindingContext == ticket).Text());

            // The newer ticket comes first. Only the first two rows are compared because more
            // saved tickets can follow.
            Assert.Equal(new[] { second, first }, phone.Run(() => list.Cells().Select(cell => cell.BindingContext).Take(2).ToArray()));
            // Amounts show three decimals, so "30" reads as 30.000 EUR.
            Row(second).Shows("Second order | 30.000 EUR | " + AppResources.OpenNodeTickets_Status + " | " + AppResources.TicketStatus_ON_unpaid);

            // After Flows.Pay marks the second order paid, a refresh must change only that row's
            // status.
            Flows.Pay(((OpenNodeLNTicket)second).Id);
            phone.Tap(page, AppResources.Toolbar_Refresh);
            phone.WaitUntil(() => !viewModel.IsPageBusy, "the refresh");
            Assert.EndsWith(AppResources.TicketStatus_ON_paid, Row(second));
            Assert.EndsWith(AppResources.TicketStatus_ON_unpaid, Row(first));

            // View Ticket stays disabled until a row is selected.
            Assert.False(phone.Run(() => page.CanTap(AppResources.Toolbar_ViewTicket)));
            phone.Run(() => list.SelectedItem = first);
            phone.Tap(page, AppResources.Toolbar_ViewTicket);
            Assert.Same(first, phone.Run(() => phone.Top.Find<TicketStatusLabel>().Ticket));
            phone.Run(() => phone.Top.Navigation.PopAsync());

            phone.Tap(page, AppResources.Toolbar_RemoveTicket);
            // The confirm message holds the ticket's date converted to local time.
            Assert.Equal(string.Format(AppResources.Tickets_AboutToRemoveTicket, first.Date.ToLocalTime().DateTime), phone.Answer(true, AppResources.Tickets_RemoveTicket).Message);
            // The list is polled until the ticket is gone before the stored tickets are checked.
            phone.WaitUntil(() => !viewModel.Tickets.Contains(first), "the ticket removed");
            Assert.DoesNotContain(first, phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeTickets));
        }

        [Fact]
        public void ARefreshThatCannotReachTheProcessorIsAlertedOnce()
        {
            Flows.SetAccount(Flows.ApiKey);
            Flows.CreateTicket("5", "Coffee");
            Flows.CreateTicket("6", "Tea");
            var page = phone.Home(AppResources.Master_MyTickets);
            // Earlier alerts are dropped so that phone.Answer sees the one this refresh raises.
            phone.ForgetAlerts();
            phone.WithServicesDown(() =>
            {
                phone.Tap(page, AppResources.Toolbar_Refresh);
                phone.WaitUntil(() => !((OpenNodeTicketsPageViewModel)page.BindingContext).IsPageBusy, "the refresh");
                // Both tickets fail to refresh, yet only one alert may appear. After answering it,
                // the test waits 300 ms and expects no alert to be queued.
                Assert.Equal(AppResources.OpenNodeTickets_ErrorRefreshingTickets, phone.Answer(false, AppResources.Error_RefreshingOpenNodeTickets).Message);
                Thread.Sleep(300);
                Assert.Equal(0, phone.AlertsWaiting);
            });
        }

        [Fact]
        public void ATicketReplyWithoutDataIsAlertedAndTheRefreshEnds()
        {
            Flows.SetAccount(Flows.ApiKey);
            var ticket = (OpenNodeLNTicket)((ViewTicketPage)Flows.CreateTicket("7", "Water")).Find<TicketStatusLabel>().Ticket;
            var page = phone.Home(AppResources.Master_MyTickets);
            var viewModel = (OpenNodeTicketsPageViewModel)phone.Run(() => page.BindingContext);
            // The stored order is nulled so the processor replies without data. The original is
            // kept and restored at the end because the same phone serves other tests.
            var orders = phone.Services.Processor.Orders;
            var order = orders[ticket.Id.ToString()];
            orders[ticket.Id.ToString()] = null;
            phone.ForgetAlerts();
            phone.Tap(page, AppResources.Toolbar_Refresh);
            Assert.Equal(AppResources.OpenNodeTickets_ErrorRefreshingTickets, phone.Answer(false, AppResources.Error_RefreshingOpenNodeTickets).Message);
            // The refresh must end: the busy flag is cleared and Refresh is enabled again.
            phone.WaitUntil(() => !viewModel.IsPageBusy && page.CanTap(AppResources.Toolbar_Refresh), "the refresh");
            orders[ticket.Id.ToString()] = order;
        }

        [Fact]
        public void WithNoTicketsAHintIsShown()
        {
            Flows.SetAccount(Flows.ApiKey);
            Flows.CreateTicket("5", "Juice");
            // With the account removed, the section must show the no-tickets hint and keep Refresh
            // disabled, although a ticket was created before.
            Flows.RemoveAccount();
            var page = phone.Home(AppResources.Master_MyTickets);
            phone.WaitUntil(() => page.Find<ShruggingLabel>().IsVisible, "the hint");
            Assert.Contains(AppResources.OpenNodeTickets_NoTicketsCreated, phone.Run(() => page.Text()));
            Assert.False(phone.Run(() => page.CanTap(AppResources.Toolbar_Refresh)));
        }
    }
}
