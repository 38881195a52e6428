using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>
    /// The height of a flyer cover shown at a given width: covers are 3 wide for 4 high (the home
    /// tiles show them at 120 × 160).
    /// </summary>
    public class ComputeWidthHeightConverter : IValueConverter
    {
        const double CoverHeightPerWidth = 4d / 3d;

        public static double CoverHeight(double width) => width * CoverHeightPerWidth;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return CoverHeight(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
