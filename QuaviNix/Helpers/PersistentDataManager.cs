/*
 * Holds the app's single AppPersistentData and stores it as JSON in
 * Application.Current.Properties. The instance is created by a static initializer, so the type
 * must not be touched before Application.Current exists. The constructor either restores the saved
 * JSON or builds default data. SavePersistentData only updates the in-memory property, while
 * SaveNow also starts writing it to storage.
 */
using Localization.Resources;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.Helpers {
    public class PersistentDataManager {
        private static readonly PersistentDataManager _instance = new PersistentDataManager();
        private PersistentDataManager() {
            if (Application.Current.Properties.ContainsKey(PersistentDataKey)) {
                // If the stored value is not a string, "as" gives null.
                var serializedData = Application.Current.Properties[PersistentDataKey] as string;
                PersistentData = AppPersistentData.FromJson(serializedData);
            } else {
                // Loads this data only on the first load of the App
                PersistentData = GetDefaultData();
            }
        }
        public static PersistentDataManager Instance => _instance;

        public AppPersistentData PersistentData;

        /// <summary>
        /// Field initializers run before the constructor body, so the key is already set when the
        /// constructor uses it.
        /// </summary>
        private readonly string PersistentDataKey = "PersistentData";


        static AppPersistentData GetDefaultData() {

            var persistentData = new AppPersistentData();
            // The two example wallets are added only on platforms other than Android.
            if (Device.RuntimePlatform != Device.Android)
            {
                persistentData.Wallets.Add(
                    new Wallet()
                    {
                        Name = AppResources.DefaultData_BVWalletName,
                        Address = "EXAMPLE_WALLET_ADDRESS_1"
                    });
                persistentData.Wallets.Add(
                    new Wallet()
                    {
                        Name = AppResources.DefaultData_DevWalletName,
                        Address = "EXAMPLE_WALLET_ADDRESS_2"
                    });
            }
            persistentData.ReferenceFiat = CurrencyType.EUR;
            persistentData.ChargeCurrency = CurrencyType.BTC;
            return persistentData;
        }

        public void SavePersistentData() {
            var serializedData = PersistentData.ToJson();
            Application.Current.Properties[PersistentDataKey] = serializedData;
        }

        public void SaveNow() {
            SavePersistentData();
            // The write is not awaited, so SaveNow returns before storage is updated.
            Application.Current.SavePropertiesAsync();
        }
    }
}
