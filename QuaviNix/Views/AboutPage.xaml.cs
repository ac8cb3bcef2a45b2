/*
 * Shows the About page; tapping a label opens its text as a link.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage
	{
		public AboutPage()
		{
			InitializeComponent();
		}

		void OpenThisLink_Tapped(object sender, EventArgs e)
		{
			// The label's text must be an absolute URI, or the Uri constructor throws.
			Device.OpenUri(new Uri(((Label)sender).Text));
		}
	}
}
