// Stand-in for Xamarin.Forms' Android platform activity. It starts the app and puts it to sleep,
// enables the pages on screen as their renderers would, and tells the page on top that it
// appears; there is no renderer, so nothing is drawn.
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application _application;
        Page _pageOnScreen;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            application.SendStart();
            ActivityThread.CurrentActivityThread.AddIdleHandler(ShowPageOnScreen);
        }

        /// <summary>
        /// The app sleeps, which saves its properties.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        /// <summary>
        /// Enables the pages that a phone would show, so that their alerts are shown, and sends
        /// Appearing to the one on top and Disappearing to the one it replaces: the top modal
        /// page, else the main page, through side menus, navigation stacks and tabs.
        /// </summary>
        void ShowPageOnScreen()
        {
            _application.MainPage.IsPlatformEnabled = true;
            var page = _application.MainPage.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage;
            while (true)
            {
                page.IsPlatformEnabled = true;
                if (page is FlyoutPage flyoutPage)
                    page = flyoutPage.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                else
                    break;
            }
            if (page == _pageOnScreen)
                return;
            ((IPageController)_pageOnScreen)?.SendDisappearing();
            _pageOnScreen = page;
            ((IPageController)page)?.SendAppearing();
        }
    }
}
