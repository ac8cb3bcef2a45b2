/*
 * Creates a 50 EUR ticket with a 2.5% markup and checks the ticket page. It reads the header, the
 * amount and markup, the BTC amount and date, the status, and the description with the labels for
 * both ways to pay. It then checks the two QR codes, each rendered to an image, and that the
 * status turns to paid after Flows.Pay and a tap.
 */
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Views;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class ViewTicketTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void TheTicketShowsItsAmountsStatusAndBothQRCodesAndRefreshes()
        {
            Flows.SetAccount(Flows.ApiKey);
            var page = (ViewTicketPage)Flows.CreateTicket("50", "Arepas", "2.5");
            var ticket = (OpenNodeLNTicket)phone.Run(() => page.Find<TicketStatusLabel>().Ticket);
            var text = phone.Run(() => page.Text());
            text.Shows(AppResources.ViewTicket_TicketGeneratedWithOpenNode + " | " + AppResources.ViewTicket_PayWithBitcoin + " | 50.000 EUR | + 2.5%");
            text.Shows(ticket.BitcoinAmount.ToString("N8") + " BTC | " + ticket.Date.ToLocalTime().DateTime.ToShortDateString());
            text.Shows(AppResources.ViewTicket_Status + " | " + AppResources.TicketStatus_ON_unpaid);
            text.Shows("Arepas | " + AppResources.ViewTicket_PayWithLN + " | " + AppResources.ViewTicket_ExpirationTime);
            var codes = phone.Run(() => page.InOrder().OfType<QRForCharge>().ToList());
            // The first code carries the Lightning pay request and the second a bitcoin URI.
            Assert.Equal(ticket.LNPayRequest, codes[0].QRText);
            // The URI holds the address, the BTC amount with up to eight decimals and no trailing
            // zeros, and a URL-escaped message. Here %20 is a space, %2B a plus and %25 a percent
            // sign, so the message reads "50 EUR +2.5%".
            Assert.Equal("bitcoin:" + ticket.OnChainAddress + "?amount=" + ticket.BitcoinAmount.ToString("0.########") + "&message=50%20EUR%20%2B2.5%25", codes[1].QRText);
            Assert.All(codes, code => Assert.NotNull(phone.Run(() => code.FindByName<Image>("QRImage").Source)));

            Flows.Pay(ticket.Id);
            phone.Run(() => page.Button("\uf021").Tap());
            // The label is polled because the new status arrives after the tap.
            phone.WaitUntil(() => page.Find<TicketStatusLabel>().Text == AppResources.TicketStatus_ON_paid, "the ticket paid");
        }
    }
}
