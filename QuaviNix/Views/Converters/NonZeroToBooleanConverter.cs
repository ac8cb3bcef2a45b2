/*
 * Gives true for any nonzero number, so a view can be shown only when an amount is there.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    public class NonZeroToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
