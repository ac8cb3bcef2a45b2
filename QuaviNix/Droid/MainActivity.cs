/*
 * Android launch activity for the Xamarin.Forms app. It sets the tab and toolbar layouts, starts
 * Forms, loads the shared App and runs Platform.Init. It also hands runtime permission results to
 * the ZXing handler.
 */
using ZXing.Net.Mobile.Forms.Android;

using Android.App;
using Android.Content.PM;
using Android.OS;

namespace QuaviNix.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These must be set before base.OnCreate, because FormsAppCompatActivity reads them
            // while it creates the activity.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
            Platform.Init();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Passes the results on so that a permission request started by the ZXing scanner can
            // complete.
            global::ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
