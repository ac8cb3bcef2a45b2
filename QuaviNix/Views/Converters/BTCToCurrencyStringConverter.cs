/*
 * Binding converter from a bitcoin amount to text in another currency.
 */
using System;
using System.Globalization;
using QuaviNix.Helpers;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// A BTC amount as text in the currency given as the parameter.
    /// </summary>
    public class BTCToCurrencyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must name a CurrencyType, such as "USD". A missing parameter throws,
            // and so does text that names no currency.
            var currency = (CurrencyType)Enum.Parse(typeof(CurrencyType), parameter.ToString());
            return CurrencyUtils.PrettyStringFromBTC((double)value, currency);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
