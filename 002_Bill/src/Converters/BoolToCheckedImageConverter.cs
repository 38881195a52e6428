/*
 * Maps a bound value to one of two bundled image files. Only a boxed true gives the ticked image;
 * null or any non-bool shows the empty box. Converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>A check box image: ticked when true, empty otherwise.</summary>
    public class BoolToCheckedImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(value is bool b && b ? "commun_case_cochee" : "commun_case_vide");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
