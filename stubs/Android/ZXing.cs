// Stand-in for ZXing.Net.Mobile's Android part. The camera is a device: there is no scanner
// renderer to register and no camera permission to ask for.
using Android.Content.PM;

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
