/*
 * Formats a DateTimeOffset as a short local date, a short local time, or both, for display.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuaviNix.Views.Converters
{
    public enum DateFormat
    {
        DateOnly,
        TimeOnly,
    }

    /// <summary>
    /// Shows the local date, the local time, or both when no DateFormat is given.
    /// </summary>
    public class DateTimeOffsetToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = ((DateTimeOffset)value).ToLocalTime().DateTime;
            // Only a DateFormat value passes this test. A plain string such as "DateOnly" from
            // XAML fails it and gets both date and time.
            if (parameter is DateFormat format)
            {
                return format == DateFormat.DateOnly ? date.ToShortDateString() : date.ToShortTimeString();
            }
            return date.ToShortDateString() + " " + date.ToShortTimeString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
