using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>Changes a text's case: ConverterParameter "u" gives upper case; without it the text is kept.</summary>
    public class CaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return text != null && "u".Equals(parameter as string, StringComparison.OrdinalIgnoreCase)
                ? text.ToUpper(culture)
                : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
