using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace Bill.Controls.Images
{
    /// <summary>
    /// Image with a bindable tint colour that defaults to the app's ColorTormeliaOrange resource.
    /// </summary>
    public class ImageExtended : Xamarin.Forms.Image
    {

        /// <summary>
        /// This default is read from Application.Current.Resources when the type is first used, so
        /// that resource must exist by then.
        /// </summary>
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(Buttons.ImageButtonExtended), typeof(Xamarin.Forms.Color), typeof(Buttons.ImageButtonExtended), Application.Current.Resources["ColorTormeliaOrange"]);


        public Color TintColor
        {
            get => (Xamarin.Forms.Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }



    }
}
