using System;
using System.Globalization;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// An arrow into the wallet for a received transaction, out of it for a sent one.
    /// </summary>
    public class TransactionTypeToIconFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (TransactionType)value == TransactionType.received ? "\uf063" : "\uf062";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
