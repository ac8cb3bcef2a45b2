using System;
using System.Globalization;
using QuaviNix.Helpers;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// A picker's currency text to its CurrencyType; text that names no currency gives BTC.
    /// </summary>
    public class StringToCurrencyTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum.TryParse(value as string, out CurrencyType currency);
            return currency;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }
    }
}
