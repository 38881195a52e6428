/*
 * Maps a boxed true to "Activé" and anything else, null included, to "Désactivé". The strings are
 * fixed here rather than read from resources, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>A setting's state as text: "Activé" when true, "Désactivé" otherwise.</summary>
    public class BoolToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? "Activé" : "Désactivé";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
