using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuaviNix.Views
{
    /// <summary>
    /// Highlights the range button whose parameter equals the chart's range in days.
    /// </summary>
    public class ChartRangeToButtonColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == parameter as string)
                return Application.Current.Resources["primary-gold-color"];
            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
