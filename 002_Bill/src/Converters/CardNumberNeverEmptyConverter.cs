using System;
using System.Globalization;
using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>
    /// A card number for a barcode view, which cannot draw an empty value: without a number it
    /// gives thirteen zeros, a valid EAN-13 that stands for no card.
    /// </summary>
    public class CardNumberNeverEmptyConverter : IValueConverter
    {
        const string NoCardNumber = "0000000000000";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cardNumber = value as string;
            return string.IsNullOrWhiteSpace(cardNumber) ? NoCardNumber : cardNumber;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
