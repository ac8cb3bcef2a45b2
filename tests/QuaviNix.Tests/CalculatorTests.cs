/*
 * Drives the calculator page on the shared Phone. Typing BTC fills each fiat entry with the amount
 * times that currency's rate. Typing EUR fills BTC with the amount over the EUR rate and leaves
 * the typed text as it was. Input that does not parse turns its own entry red and the others grey,
 * and valid input removes the red again.
 */
using Localization.Resources;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class CalculatorTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void TypingInAnyCurrencyFillsTheOthersAndBadInputTurnsRedAndGrey()
        {
            var page = phone.Home(AppResources.Master_Calc);
            Entry Entry(string currency) => page.Find<Entry>(entry => entry.StyleId == currency + "Entry");
            string Fiat(double btc, string currency) => (btc * Flows.Rate(currency)).ToString("N3");

            phone.Run(() => Entry("BTC").Type("0.5"));
            phone.Run(() =>
            {
                foreach (var currency in new[] { "EUR", "USD", "VES", "ARS" })
                    Assert.Equal(Fiat(0.5, currency), Entry(currency).Text);
                // The VEF entry is the VES amount times 100000, so 0.5 BTC shows 0.5 × rate(VES) ×
                // 100000 to three decimals.
                Assert.Equal((0.5 * Flows.Rate("VES") * 100000).ToString("N3"), Entry("VEF").Text);
            });

            phone.Run(() => Entry("EUR").Type("1000"));
            double btc = 1000 / Flows.Rate("EUR");
            phone.Run(() =>
            {
                // BTC is shown to eight decimals and fiat to three; format N also groups thousands
                // by the current culture, so the expected strings use the same format.
                Assert.Equal(btc.ToString("N8"), Entry("BTC").Text);
                Assert.Equal(Fiat(btc, "USD"), Entry("USD").Text);
                Assert.Equal("1000", Entry("EUR").Text);
            });

            phone.Run(() => Entry("USD").Type("12a"));
            phone.Run(() =>
            {
                Assert.Equal(Color.Red, Entry("USD").TextColor);
                Assert.Equal(Color.Gray, Entry("BTC").TextColor);
                Assert.Equal(Color.Gray, Entry("EUR").TextColor);
            });
            phone.Run(() => Entry("USD").Type("12"));
            Assert.NotEqual(Color.Red, phone.Run(() => Entry("USD").TextColor));
        }
    }
}
