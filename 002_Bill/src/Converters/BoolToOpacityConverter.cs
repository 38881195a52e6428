using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>Fully shown when true, transparent otherwise (the element keeps its place).</summary>
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? 1d : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
