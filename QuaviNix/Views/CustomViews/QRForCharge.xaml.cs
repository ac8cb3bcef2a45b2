/*
 * Shows a QR code for a text value, with buttons to copy or share that text. Setting QRText runs a
 * static change callback, which calls RenderQR to turn the text into a bitmap using the current
 * foreground and background colours and puts it into QRImage. The copy and share handlers read
 * QRText directly.
 */
using System;
using System.IO;
using QuaviNix.Helpers;
using Plugin.Clipboard;
using Plugin.Share;
using QRCoder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRForCharge : ContentView
    {
        /// <summary>
        /// Only this property has a change callback, so colour changes take effect the next time
        /// QRText changes.
        /// </summary>
        public static readonly BindableProperty QRTextProperty =
            BindableProperty.Create(
                propertyName: "QRText",
                returnType: typeof(string),
                declaringType: typeof(QRForCharge),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create("ImageWidth", typeof(int), typeof(QRForCharge), 500);
        
        public static readonly BindableProperty QRBackgroundColorProperty =
            BindableProperty.Create(nameof(QRBackgroundColor), typeof(Xamarin.Forms.Color), typeof(QRForCharge), Xamarin.Forms.Color.White);

        public static readonly BindableProperty QRForegroundColorProperty =
            BindableProperty.Create(nameof(QRForegroundColor), typeof(Xamarin.Forms.Color), typeof(QRForCharge), Xamarin.Forms.Color.Black);

        /// <summary>
        /// A single generator is kept per view and reused for every render.
        /// </summary>
        QRCodeGenerator QRGenerator = new QRCodeGenerator();

        public QRForCharge()
        {
            InitializeComponent();
        }

        public string QRText
        {
            get { return (string)GetValue(QRTextProperty); }
            set { SetValue(QRTextProperty, value); }
        }

        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public Xamarin.Forms.Color QRBackgroundColor
        {
            get { return (Xamarin.Forms.Color)GetValue(QRBackgroundColorProperty); }
            set { SetValue(QRBackgroundColorProperty, value); }
        }

        public Xamarin.Forms.Color QRForegroundColor
        {
            get { return (Xamarin.Forms.Color)GetValue(QRForegroundColorProperty); }
            set { SetValue(QRForegroundColorProperty, value); }
        }

        /// <summary>
        /// Encodes QRText with error-correction level Q and draws 20 pixels per module.
        /// </summary>
        private ImageSource RenderQR()
        {
            var QRCode = QRGenerator.CreateQrCode(QRText, QRCodeGenerator.ECCLevel.Q);

            BitmapByteQRCode QRCodeAsBmp = new BitmapByteQRCode(QRCode);
            byte[] QRCodeImageAsBytes = QRCodeAsBmp.GetGraphic(20, QRForegroundColor.GetHexString(), QRBackgroundColor.GetHexString());
            // The stream factory opens a new MemoryStream over the same bytes on each call, so the
            // image can be read more than once.
            return ImageSource.FromStream(() => new MemoryStream(QRCodeImageAsBytes));
        }
        
        /// <summary>
        /// The callback is registered only on a property of QRForCharge, so the cast on b holds.
        /// </summary>
        protected static void OnPropertyChanged(BindableObject b, object oldValue, object newValue)
        {
            var qrForCharge = (QRForCharge)b;

            // If the text is null, empty or only whitespace, the image keeps its previous source.
            if (!string.IsNullOrWhiteSpace(qrForCharge.QRText))
            {
                qrForCharge.QRImage.Source = qrForCharge.RenderQR();
            }
        }

        private void CopyButton_Clicked(object sender, EventArgs e)
        {
            CrossClipboard.Current.SetText(QRText);
        }

        private void ShareButton_Clicked(object sender, EventArgs e)
        {
            var message = new Plugin.Share.Abstractions.ShareMessage();
            message.Title = Localization.Resources.AppResources.Charge_PleasePayWithLink;

            // An absolute URI is sent as a link, so share targets can treat it as one. Any other
            // text is sent as plain message text.
            if (Uri.IsWellFormedUriString(QRText, UriKind.Absolute))
            {
                message.Url = QRText;
            }
            else
            {
                message.Text = QRText;
            }
            CrossShare.Current.Share(message);
        }
    }
}
