/*
 * Sets up the Xamarin.Forms app with XAML compiled at build time, shows MainPageMDP as the root
 * page, and saves persistent data whenever the app goes to sleep.
 */
using QuaviNix.Helpers;
using QuaviNix.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace QuaviNix
{
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPageMDP();
        }

        protected override void OnStart() { }

        protected override void OnSleep()
        {
            // A sleeping app may be terminated without further callbacks, so data is saved here.
            PersistentDataManager.Instance.SavePersistentData();
        }

        protected override void OnResume() { }
    }
}
