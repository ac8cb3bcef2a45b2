/*
 * Exposes icon text, secondary text and an icon style as bindable properties, so a page can set
 * them in XAML or by binding. The layout itself comes from the compiled XAML that
 * InitializeComponent loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.CustomViews
{
    /// <summary>
    /// An empty-state hint: a shrug, a line of text and an icon glyph shown with IconStyle.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShruggingLabel : ContentView
    {
        /// <summary>
        /// All three properties default to null until a page sets them.
        /// </summary>
        public static readonly BindableProperty IconTextProperty =
            BindableProperty.Create(nameof(IconText), typeof(string), typeof(ShruggingLabel), null);

        public static readonly BindableProperty SecondaryTextProperty =
            BindableProperty.Create(nameof(SecondaryText), typeof(string), typeof(ShruggingLabel), null);

        public static readonly BindableProperty IconStyleProperty =
            BindableProperty.Create(nameof(IconStyle), typeof(Style), typeof(ShruggingLabel), null);

        /// <summary>
        /// The wrappers only forward to GetValue and SetValue, so code and bindings that set these
        /// properties behave alike.
        /// </summary>
        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set { SetValue(IconTextProperty, value); }
        }

        public string SecondaryText
        {
            get { return (string)GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }

        public Style IconStyle
        {
            get { return (Style)GetValue(IconStyleProperty); }
            set { SetValue(IconStyleProperty, value); }
        }

        public ShruggingLabel()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
