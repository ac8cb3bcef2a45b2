using System;
using System.Globalization;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// A colour for a TransactionType or a TransactionStatus: green for what came in or is
    /// confirmed, orange while unconfirmed, red for what went out or is invalid.
    /// </summary>
    public class TransactionDetailsToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TransactionType type)
                return type == TransactionType.received ? Color.Green : Color.Red;
            switch ((TransactionStatus)value)
            {
                case TransactionStatus.confirmed:
                    return Color.Green;
                case TransactionStatus.unconfirmed:
                    return Color.Orange;
                default:
                    return Color.Red;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
