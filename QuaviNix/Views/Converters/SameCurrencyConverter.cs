using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// True when the currency is the one given as the parameter.
    /// </summary>
    public class SameCurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
