/*
 * Takes the ticket-accounts screen through an account's whole life. It starts with no account,
 * then checks that Save is enabled only for a well-formed key and that Cancel discards input. A
 * saved account is listed and reopens in the form with its values, and removal needs an accepted
 * confirm. Each step is checked against PersistentDataManager's stored OpenNodeConfig.
 */
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Views;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class TicketAccountsTests
    {
        readonly Phone phone = Phone.Instance;

        [Fact]
        public void AnAccountIsAddedOnlyWithAValidKeyEditedAndRemovedAfterAConfirm()
        {
            // Phone.Instance is one shared object, so an account left by an earlier test is
            // removed first; the no-account text below depends on it.
            Flows.RemoveAccount();
            var accounts = Flows.OpenAccounts();
            Assert.IsType<TicketAccountsPage>(accounts);
            Assert.Contains(AppResources.TicketAccounts_NoONAccount, phone.Run(() => accounts.Text()));
            // Find uses Single, so exactly one label must have formatted text. Tapping it must
            // print an open command, which phone.Printed captures.
            Assert.Contains("open https://opennode.co/signup", phone.Printed(() => phone.Run(() =>
                accounts.Find<Label>(label => label.FormattedText != null).Tap())));

            phone.Run(() => accounts.Button(AppResources.TicketAccounts_Add).Tap());
            var edit = (EditOpenNodeAccountPage)phone.Top;
            var key = phone.Run(() => edit.Descendants().OfType<Entry>().First());
            var save = phone.Run(() => edit.Button(AppResources.ONConfig_Save));
            // Each key is malformed in one way: empty, one hex digit short, ending in a non-hex
            // letter, or using plus signs for hyphens. Save must stay disabled for every one, and
            // the key is the assertion message on failure.
            foreach (var bad in new[] { "", "3f2a9c1e-7b4d-4e8a-9c2f-1a2b3c4d5e6", "3f2a9c1e-7b4d-4e8a-9c2f-1a2b3c4d5e6g", "3f2a9c1e+7b4d+4e8a+9c2f+1a2b3c4d5e6f" })
            {
                phone.Run(() => key.Type(bad));
                Assert.False(phone.Run(() => save.IsEnabled), bad);
            }
            // Cancel leaves without saving.
            phone.Run(() => key.Type(Flows.ApiKey));
            phone.Run(() => edit.Button(AppResources.ONConfig_Cancel).Tap());
            // The test waits for the accounts page to be back on top before checking that nothing
            // was stored.
            phone.WaitUntil(() => phone.Top == accounts, "the accounts page");
            Assert.Null(phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig));

            // An upper-cased key is saved, and the listed text must show it exactly as entered.
            accounts = Flows.SetAccount(Flows.ApiKey.ToUpperInvariant(), "Shop");
            var shown = phone.Run(() => accounts.Text());
            Assert.True(shown.Contains(AppResources.ONConfig_APIKey + " | " + Flows.ApiKey.ToUpperInvariant() + " | " + AppResources.ONConfig_Prefix + " | Shop"), shown);
            // Editing starts from the saved values.
            phone.Run(() => accounts.Button(AppResources.TicketAccounts_Edit).Tap());
            Assert.Equal(new[] { Flows.ApiKey.ToUpperInvariant(), "Shop" }, phone.Run(() => phone.Top.Descendants().OfType<Entry>().Select(entry => entry.Text).ToArray()));
            phone.Run(() => phone.Top.Button(AppResources.ONConfig_Cancel).Tap());

            phone.Run(() => accounts.Button(AppResources.TicketAccounts_Remove).Tap());
            // Declining the confirm keeps the stored config. Only the second, accepted confirm
            // clears it and brings back the no-account text.
            Assert.Equal(AppResources.TicketAccounts_DeleteOpenNodeAreYourSure, phone.Answer(false, AppResources.TicketAccounts_DeleteOpenNode).Message);
            Assert.NotNull(phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig));
            phone.Run(() => accounts.Button(AppResources.TicketAccounts_Remove).Tap());
            phone.Answer(true, AppResources.TicketAccounts_DeleteOpenNode);
            Assert.Null(phone.Run(() => PersistentDataManager.Instance.PersistentData.OpenNodeConfig));
            Assert.Contains(AppResources.TicketAccounts_NoONAccount, phone.Run(() => accounts.Text()));
        }
    }
}
