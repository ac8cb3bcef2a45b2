/*
 * Opens the About page from the home menu on the shared Phone, checks its text against the About
 * resource strings and that the test translation string is absent, then taps each label that has a
 * gesture recognizer and expects "open " plus that label's text to be printed.
 */
using Localization.Resources;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class AboutTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void TheAboutTextShowsAndItsLinksOpenInTheBrowser()
        {
            var page = phone.Home(AppResources.Master_about);
            var text = phone.Run(() => page.Text());
            text.Shows(AppResources.AboutTitle + " | " + AppResources.AboutSubtitle + " | " + AppResources.AboutText1 + AppResources.AboutText2);
            text.Shows(AppResources.AboutWhoDevelops + " | " + AppResources.AboutText8);
            Assert.DoesNotContain(AppResources.TestTranslation, text);
            var links = phone.Run(() => page.Descendants().OfType<Label>().Where(label => label.GestureRecognizers.Count > 0).ToList());
            // Exactly three labels carry a tap gesture, so one more or one fewer fails here.
            Assert.Equal(3, links.Count);
            foreach (var link in links)
                Assert.Equal("open " + link.Text + Environment.NewLine, phone.Printed(() => phone.Run(() => link.Tap())));
        }
    }
}
