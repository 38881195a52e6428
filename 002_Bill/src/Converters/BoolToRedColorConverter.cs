/*
 * Gives the ErrorColor resource for a boxed true and FalseColor for anything else, null included.
 * Subclasses change only FalseColor, whose default here is Color.Default.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>The app's ErrorColor (red) when true, FalseColor otherwise.</summary>
    public class BoolToRedColorConverter : IValueConverter
    {
        protected virtual Color FalseColor => Color.Default;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? (Color)Application.Current.Resources["ErrorColor"] : FalseColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
