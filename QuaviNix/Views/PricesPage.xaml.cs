/*
 * Xamarin.Forms page whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PricesPage : ContentPage
	{
		public PricesPage()
		{
            // Builds the controls declared in the XAML.
            InitializeComponent();
		}
	}
}
