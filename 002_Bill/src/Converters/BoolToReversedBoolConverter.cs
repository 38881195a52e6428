/*
 * Negates a bool in both directions. Anything that is not a boxed true, null included, becomes
 * true, so ConvertBack can reuse Convert unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>The opposite of a bool, both ways.</summary>
    public class BoolToReversedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
