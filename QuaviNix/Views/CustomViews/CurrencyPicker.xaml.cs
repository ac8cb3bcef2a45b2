/*
 * Defines a Grid-based picker whose item source defaults to the fiat currency list from
 * CurrencyUtils and whose selected item is a two-way bindable value.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using QuaviNix.Helpers;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrencyPicker : Grid
    {
        /// <summary>
        /// The default is computed once, when this static field is initialized, so every picker
        /// given no other source starts with that same list object.
        /// </summary>
        public static readonly BindableProperty PickerSourceProperty =
        BindableProperty.Create(nameof(PickerSource), typeof(List<string>), typeof(CurrencyPicker), GetCurrencyList(), BindingMode.TwoWay);

        public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CurrencyPicker), null, BindingMode.TwoWay);

        /// <summary>
        /// With no setter, the source changes only through SetValue or a binding on
        /// PickerSourceProperty.
        /// </summary>
        public List<string> PickerSource
        {
            get { return (List<string>)GetValue(PickerSourceProperty); }
        }

        public object SelectedItem
        { 
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public CurrencyPicker()
        {
            InitializeComponent();
        }

        static List<string> GetCurrencyList()
        {
            return CurrencyUtils.AvailableFiatCurrencies;
        }
    }
}
