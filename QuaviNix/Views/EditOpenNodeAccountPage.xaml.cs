using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditOpenNodeAccountPage : ContentPage
    {
        public EditOpenNodeAccountPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Save runs its command first, then closes the page as Cancel does.
        /// </summary>
        async void CloseButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
