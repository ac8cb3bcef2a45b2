// Stand-in for the ZXing.Net.Mobile.Forms package, which is not served here. The camera is a
// device: nothing reads it, and Scan hands in the code that it would have read.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        /// <summary>
        /// The page shows the overlay where the camera picture would be.
        /// </summary>
        public ZXingScannerPage(object options, View customOverlay)
        {
            Content = customOverlay;
        }

        /// <summary>
        /// What the camera does when it reads a code: the result is raised while scanning is on.
        /// </summary>
        public void Scan(Result result)
        {
            if (IsScanning)
                OnScanResult?.Invoke(result);
        }
    }
}
