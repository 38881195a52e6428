/*
 * Shows a nullable decimal as formatted text with two spans: the whole units at CustomFontSize,
 * then the decimal part and a euro sign at half that size. Show rebuilds the spans whenever Price
 * or CustomFontSize changes.
 */
using Bill.Extensions;
using Xamarin.Forms;

namespace Bill.Controls
{
    /// <summary>
    /// A price in euros, the units large (CustomFontSize) and the cents and sign smaller:
    /// "12,50 €"; nothing without a price.
    /// </summary>
    public class PriceControl : Label
    {
        public static readonly BindableProperty PriceProperty = BindableProperty.Create(nameof(Price), typeof(decimal?), typeof(PriceControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((PriceControl)bindable).Show());
        public static readonly BindableProperty CustomFontSizeProperty = BindableProperty.Create(nameof(CustomFontSize), typeof(double), typeof(PriceControl), 24d,
            propertyChanged: (bindable, oldValue, newValue) => ((PriceControl)bindable).Show());

        public decimal? Price { get => (decimal?)GetValue(PriceProperty); set => SetValue(PriceProperty, value); }

        public double CustomFontSize { get => (double)GetValue(CustomFontSizeProperty); set => SetValue(CustomFontSizeProperty, value); }

        public PriceControl()
        {
            // The font and colour are read from the application resources, so a running
            // Application holding these keys is needed.
            FontFamily = (string)Application.Current.Resources["SemiBoldFont"];
            TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
        }

        void Show()
        {
            if (Price == null)
            {
                // A null price clears the text instead of showing zero.
                FormattedText = null;
                return;
            }
            // The format always has two decimals; with a comma separator, 12.5 gives "12,50",
            // which is split at the comma into "12" and ",50 €".
            var text = Price.Value.ToString("0.00", IxneliaHelperExtensions.CurrentCulture);
            var comma = text.IndexOf(',');
            FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = text.Substring(0, comma), FontSize = CustomFontSize },
                    new Span { Text = text.Substring(comma) + " €", FontSize = CustomFontSize / 2 }
                }
            };
        }
    }
}
