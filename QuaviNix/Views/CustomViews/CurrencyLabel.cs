using QuaviNix.Helpers;
using Xamarin.Forms;

namespace QuaviNix.Views.CustomViews
{
    /// <summary>
    /// Shows an amount and its currency code: BTCAmount is converted from bitcoin to CurrencyType
    /// at the current rates, DirectAmount is already in CurrencyType.
    /// </summary>
    public class CurrencyLabel : Label
    {
        /// <summary>
        /// The text is redrawn whenever a binding sets the amount, even to the same value, so a
        /// re-raised binding shows the rates that have arrived since.
        /// </summary>
        public static readonly BindableProperty BTCAmountProperty =
            BindableProperty.Create(nameof(BTCAmount), typeof(double), typeof(CurrencyLabel), 0.0,
                coerceValue: (b, value) => ((CurrencyLabel)b).Redraw((double)value, false));

        public static readonly BindableProperty DirectAmountProperty =
            BindableProperty.Create(nameof(DirectAmount), typeof(double), typeof(CurrencyLabel), 0.0,
                coerceValue: (b, value) => ((CurrencyLabel)b).Redraw((double)value, true));

        public static readonly BindableProperty CurrencyTypeProperty =
            BindableProperty.Create(nameof(CurrencyType), typeof(CurrencyType), typeof(CurrencyLabel), CurrencyType.BTC,
                propertyChanged: (b, oldValue, newValue) => ((CurrencyLabel)b).Redraw(null, null));

        bool _isDirect;

        public double BTCAmount
        {
            get { return (double)GetValue(BTCAmountProperty); }
            set { SetValue(BTCAmountProperty, value); }
        }

        public double DirectAmount
        {
            get { return (double)GetValue(DirectAmountProperty); }
            set { SetValue(DirectAmountProperty, value); }
        }

        public CurrencyType CurrencyType
        {
            get { return (CurrencyType)GetValue(CurrencyTypeProperty); }
            set { SetValue(CurrencyTypeProperty, value); }
        }

        public CurrencyLabel()
        {
            Redraw(null, null);
        }

        /// <summary>
        /// A null amount keeps the one already set; a null isDirect keeps the kind of amount.
        /// </summary>
        object Redraw(double? amount, bool? isDirect)
        {
            _isDirect = isDirect ?? _isDirect;
            double value = amount ?? (_isDirect ? DirectAmount : BTCAmount);
            string amountString = _isDirect ? CurrencyUtils.PrettyString(value, CurrencyType) : CurrencyUtils.PrettyStringFromBTC(value, CurrencyType);
            Text = amountString + " " + CurrencyType;
            return value;
        }
    }
}
