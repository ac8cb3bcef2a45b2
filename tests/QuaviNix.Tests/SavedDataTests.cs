/*
 * Checks that state set through the app's pages outlives a restart. That state is the processor
 * account, a created ticket, the reference currency, the charge currency and premium, and a
 * wallet. A second app process runs on a copy of the saved property store and stops once its first
 * page is up. Its saved data is then read back and compared with the running app's data.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using Localization.Resources;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Views.CustomViews;
using Xamarin.Forms;
using Xunit;

namespace QuaviNix.Tests
{
    public class SavedDataTests
    {
        readonly Phone phone = Phone.Instance;

        /// <summary>
        /// Reads the property store as a dictionary with DataContractSerializer and parses the JSON
        /// kept under the "PersistentData" key.
        /// </summary>
        static AppPersistentData Saved(string dataDir)
        {
            using (var file = File.OpenRead(Path.Combine(dataDir, "PropertyStore.forms")))
            {
                var properties = (Dictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(file);
                return AppPersistentData.FromJson((string)properties["PersistentData"]);
            }
        }

        [Fact]
        public void WalletsTicketsCurrenciesPremiumAndAccountSurviveARestart()
        {
            Flows.SetAccount(Flows.ApiKey, "Kept");
            Flows.CreateTicket("7", "Kept ticket");
            var wallets = phone.Home(AppResources.Master_MyWallets);
            // ARS becomes the reference currency through the picker on the wallets page.
            phone.Run(() => wallets.FindByName<CurrencyPicker>("CurrencyPicker").SelectedItem = "ARS");
            var link = Flows.ChargeTab(0);
            // USD and a premium of 4 are set through the amount input and reach the file through
            // the save that comes next.
            phone.Run(() => Flows.Fill(link.Find<AmountInput>(), "USD", "4", "1"));
            // Adding a wallet saves at once.
            Flows.AddWallet("Kept wallet", Flows.SmallLedgerWallet);

            // The phone restarts the app: a new process on a copy of its folder, stopped once it is up.
            var dataDir = Directory.CreateTempSubdirectory("quavinix-restart").FullName;
            // The copy gives the second process its own folder, leaving the running app's data
            // untouched.
            File.Copy(Path.Combine(phone.DataDir, "PropertyStore.forms"), Path.Combine(dataDir, "PropertyStore.forms"));
            var host = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), dataDir })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            host.Environment["HTTPS_PROXY"] = "http://127.0.0.1:" + phone.Services.Port;
            using (var process = Process.Start(host))
            {
                // The host prints the first page it shows; closing its input lets it stop, and it
                // must exit with 0 within 60 seconds.
                Assert.Equal("page: " + AppResources.Master_Prices, process.StandardOutput.ReadLine());
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }

            // What the restarted app saved when it went to sleep is what it read back at its start.
            var saved = Saved(dataDir);
            var before = phone.Run(() => PersistentDataManager.Instance.PersistentData);
            Assert.Equal(before.Wallets.Select(wallet => wallet.Name + wallet.Address), saved.Wallets.Select(wallet => wallet.Name + wallet.Address));
            Assert.Equal(before.OpenNodeTickets.Select(ticket => ticket.Id), saved.OpenNodeTickets.Select(ticket => ticket.Id));
            // Tickets are read back newest first, so the one created above is at index 0.
            Assert.Equal("Kept ticket", saved.OpenNodeTickets[0].Description);
            Assert.Equal(CurrencyType.ARS, saved.ReferenceFiat);
            Assert.Equal(CurrencyType.USD, saved.ChargeCurrency);
            Assert.Equal(4, saved.PremiumPercent);
            Assert.Equal(Flows.ApiKey, saved.OpenNodeConfig.APIKey);
            Assert.Equal("Kept", saved.OpenNodeConfig.IDPrefix);
        }
    }
}
