using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>
    /// The cover height of a flyer in the two-column flyer list: the list has a 10 margin on the
    /// left and each cell a 10 padding on the right, so on a 360 wide screen a cover is 165 wide
    /// and 220 high.
    /// </summary>
    public class ComputeHeightwithWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var coverWidth = (App.ScreenWidth - 10) / 2 - 10;
            return ComputeWidthHeightConverter.CoverHeight(coverWidth);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
