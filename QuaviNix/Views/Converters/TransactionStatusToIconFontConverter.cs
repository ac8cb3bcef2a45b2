/*
 * Maps a TransactionStatus to the icon-font glyph that a status label shows.
 */
using System;
using System.Globalization;
using QuaviNix.Model;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    /// <summary>
    /// A check for confirmed, a clock for unconfirmed and a cross for invalid.
    /// </summary>
    public class TransactionStatusToIconFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws on null or a value that is not a TransactionStatus. Both invalid and
            // any number outside the enum fall to the default glyph.
            switch ((TransactionStatus)value)
            {
                case TransactionStatus.confirmed:
                    return "\uf00c";
                case TransactionStatus.unconfirmed:
                    return "\uf017";
                default:
                    return "\uf00d";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
