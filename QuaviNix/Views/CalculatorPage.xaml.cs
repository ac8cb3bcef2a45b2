/*
 * Code-behind for the calculator page. When one of its currency entries gains focus, it records in
 * the bound view model which currency the user is now editing, chosen by the entry's StyleId.
 */
using QuaviNix.Helpers;
using QuaviNix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculatorPage : ContentPage {
        public CalculatorPage() {
            InitializeComponent();
        }

        /// <summary>
        /// The entry's StyleId, not the control instance, picks the currency, so each entry's
        /// StyleId must match one of the cases below.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e) {
            // Expects the page's BindingContext to be a CalculatorPageViewModel.
            CalculatorPageViewModel vm = BindingContext as CalculatorPageViewModel;

            switch (((Entry)sender).StyleId) {
                case "BTCEntry":
                    vm.currentlyEditing = CurrencyType.BTC;
                    break;

                case "EUREntry":
                    vm.currentlyEditing = CurrencyType.EUR;
                    break;

                case "USDEntry":
                    vm.currentlyEditing = CurrencyType.USD;
                    break;

                case "VEFEntry":
                    vm.currentlyEditing = CurrencyType.VEF;
                    break;

                case "VESEntry":
                    vm.currentlyEditing = CurrencyType.VES;
                    break;

                case "ARSEntry":
                    vm.currentlyEditing = CurrencyType.ARS;
                    break;

                // An entry with any other StyleId leaves currentlyEditing unchanged.
                default:
                    break;
            }
        }
    }
}
