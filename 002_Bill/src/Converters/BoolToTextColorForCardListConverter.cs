using Xamarin.Forms;

namespace Bill.Converters
{
    /// <summary>A payment card's texts: red when the card has expired, the usual grey otherwise.</summary>
    public class BoolToTextColorForCardListConverter : BoolToRedColorConverter
    {
        protected override Color FalseColor => (Color)Application.Current.Resources["ColorGrayText"];
    }
}
