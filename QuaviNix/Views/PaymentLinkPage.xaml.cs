/*
 * Code-behind for a XAML content page whose constructor only builds its markup-defined elements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views {
	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentLinkPage : ContentPage {
		
		public PaymentLinkPage() {
			this.InitializeComponent();
		}
	}
}
