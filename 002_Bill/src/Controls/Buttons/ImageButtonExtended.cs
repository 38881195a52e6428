/*
 * Extends the platform image button with three bindable colours for the highlighted, normal and
 * disabled states. Each colour defaults to transparent. The constructor fills the highlight and
 * disabled colours from application resources and leaves the normal colour transparent. This code
 * only stores the colours and never reads them itself.
 */
using Xamarin.Forms;

namespace Bill.Controls.Buttons
{
    public class ImageButtonExtended : ImageButton
    {
        /// <summary>
        /// Holds a highlight colour. Its default is replaced in the constructor by the
        /// ColorTormeliaAccent resource.
        /// </summary>
        public static readonly BindableProperty ImageHightlightColorProperty =
            BindableProperty.Create(
                propertyName: nameof(ImageHightlightColor),
                returnType: typeof(Color),
                declaringType: typeof(ImageButtonExtended),
                defaultValue: Color.Transparent,
                defaultBindingMode: BindingMode.OneWay
            );

        public Color ImageHightlightColor
        {
            get => (Color)GetValue(ImageHightlightColorProperty);
            set => SetValue(ImageHightlightColorProperty, value);
        }

        /// <summary>
        /// The constructor does not set this colour, so it stays transparent unless a binding or
        /// caller assigns it.
        /// </summary>
        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(
                propertyName: nameof(ImageColor),
                returnType: typeof(Color),
                declaringType: typeof(ImageButtonExtended),
                defaultValue: Color.Transparent,
                defaultBindingMode: BindingMode.OneWay
            );

        public Color ImageColor
        {
            get => (Color)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }


        /// <summary>
        /// Holds the colour for the disabled state. Its default is replaced in the constructor by
        /// the ColorBtnDisabledGray resource.
        /// </summary>
        public static readonly BindableProperty ImageColorDisableProperty =
            BindableProperty.Create(
                propertyName: nameof(ImageColorDisable),
                returnType: typeof(Color),
                declaringType: typeof(ImageButtonExtended),
                defaultValue: Color.Transparent,
                defaultBindingMode: BindingMode.OneWay
            );

        public Color ImageColorDisable
        {
            get => (Color)GetValue(ImageColorDisableProperty);
            set => SetValue(ImageColorDisableProperty, value);
        }


        /// <summary>
        /// These are local values, so values given in markup or code after construction override
        /// them. ColorTormeliaAccent and ColorBtnDisabledGray must exist in the application
        /// resources before any instance is created.
        /// </summary>
        public ImageButtonExtended()
        {
            // A transparent background lets the image alone show. With the zero margin set below,
            // the button takes exactly the space its layout gives it.
            BackgroundColor = Color.Transparent;
            ImageHightlightColor = (Color)Application.Current.Resources["ColorTormeliaAccent"];
            ImageColorDisable = (Color)Application.Current.Resources["ColorBtnDisabledGray"];
            Margin = new Thickness(0);
        }
    }
}
