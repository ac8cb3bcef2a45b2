using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Services;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xunit;

namespace QuaviNix.Tests
{
    public class CreateTicketTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void WithoutAnAccountAHintOpensTheAccountsPage()
        {
            Flows.RemoveAccount();
            var page = Flows.CreateTicketPage();
            phone.Run(() => page.Find<ShruggingLabel>().Tap());
            Assert.IsType<TicketAccountsPage>(phone.Top);
        }

        [Fact]
        public void AnInvoiceAtTheProcessorIsSavedAsATicketAndShown()
        {
            Flows.SetAccount(Flows.ApiKey, "Shop");
            // The description holds a quote, a newline and a backslash, so it must come back
            // unchanged from both the saved ticket and the processor's order.
            const string description = "Two \"arepas\"\nand a \\ coffee";
            var shown = Flows.CreateTicket("50", description, "2");

            var ticket = phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeTickets[0]);
            Assert.Equal(ticket, ((ViewTicketPage)shown).Find<TicketStatusLabel>().Ticket);
            Assert.Equal(description, ticket.Description);
            Assert.Equal(CurrencyType.EUR, ticket.Currency);
            Assert.Equal(50, ticket.OriginalAmount);
            Assert.Equal(2, ticket.PremiumPercent);
            Assert.Equal("unpaid", ticket.Status);
            var order = phone.Services.Processor.Orders[ticket.Id.ToString()];
            Assert.Equal(description, order["description"]);
            // The price is in satoshis for the amount plus its premium: 50 EUR plus 2 percent is
            // 51 EUR, divided by the EUR rate, times 1e8 and rounded.
            Assert.Equal((long)Math.Round(51 / Flows.Rate("EUR") * 1e8), order["price"]);
            Assert.StartsWith("Shop ", (string)order["order_id"]);
            Assert.Equal(((Dictionary<string, object>)order["chainInvoice"])["address"], ticket.OnChainAddress);
            Assert.Equal(((Dictionary<string, object>)order["lightningInvoice"])["payreq"], ticket.LNPayRequest);
        }

        [Fact]
        public void TheProcessorsRefusalAndAConnectionErrorAreAlerted()
        {
            Flows.SetAccount("00000000-0000-0000-0000-000000000000");
            phone.ForgetAlerts();
            int tickets = phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeTickets.Count);
            Flows.CreateTicket("10", "refused");
            var alert = phone.Answer(false, AppResources.Error_CreatingOpenNodeTicket);
            // The alert's message is the processor's own refusal text.
            Assert.Equal("Invalid API key", alert.Message);

            Flows.SetAccount(Flows.ApiKey);
            phone.WithServicesDown(() =>
            {
                Flows.CreateTicket("10", "offline");
                // With the services down, the same alert carries the connection-error text
                // instead.
                Assert.Equal(AppResources.Error_ConnectionOpenNode, phone.Answer(false, AppResources.Error_CreatingOpenNodeTicket).Message);
            });
            // The key of the failed request is not sent with later ones.
            Assert.Contains("Invalid API key", HttpService.PostAsync("https://api.opennode.co/orders", new StringContent("{\"price\":1000}")).Result);
            // Neither failure saved a ticket, and the creation page stays on top.
            Assert.Equal(tickets, phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeTickets.Count));
            Assert.IsType<CreateTicketPage>(phone.Top);
        }
    }
}
