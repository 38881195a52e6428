/*
 * Lays out a white grid 56 high with three columns: an Auto-width image, a star-width label that
 * takes the remaining width, and an Auto-width chevron. Every inner setting is bound to the
 * control itself, so Text, ImageName, ImageTextSpacing and HorizontalControlPadding can change
 * after construction and the grid follows. The image's visibility comes from ImageName through
 * ValueToBoolConverter. The tap recognizer is on the grid, so a touch anywhere on the row, padding
 * included, runs Command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.Controls.Buttons
{
    /// <summary>A full-width call to action: its image (when ImageName is set), its text, then a chevron; a tap runs Command.</summary>
    public class CTALarge : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CTALarge));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CTALarge));
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create(nameof(ImageName), typeof(string), typeof(CTALarge));
        /// <summary>
        /// Default 10. As the grid's ColumnSpacing it applies between every pair of columns, so it
        /// separates the text from the chevron as well as the image from the text.
        /// </summary>
        public static readonly BindableProperty ImageTextSpacingProperty = BindableProperty.Create(nameof(ImageTextSpacing), typeof(double), typeof(CTALarge), 10d);
        /// <summary>
        /// Default Thickness(20, 0): 20 on the left and right, nothing on the top or bottom, inside
        /// the 56 height.
        /// </summary>
        public static readonly BindableProperty HorizontalControlPaddingProperty = BindableProperty.Create(nameof(HorizontalControlPadding), typeof(Thickness), typeof(CTALarge), new Thickness(20, 0));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public string ImageName { get => (string)GetValue(ImageNameProperty); set => SetValue(ImageNameProperty, value); }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public double ImageTextSpacing { get => (double)GetValue(ImageTextSpacingProperty); set => SetValue(ImageTextSpacingProperty, value); }

        public Thickness HorizontalControlPadding { get => (Thickness)GetValue(HorizontalControlPaddingProperty); set => SetValue(HorizontalControlPaddingProperty, value); }

        public CTALarge()
        {
            var label = new Label { VerticalTextAlignment = TextAlignment.Center, FontFamily = (string)Application.Current.Resources["SemiBoldFont"] };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            var grid = new Grid
            {
                HeightRequest = 56,
                BackgroundColor = Color.White,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            var image = new Image { WidthRequest = 24, VerticalOptions = LayoutOptions.Center };
            // ImageName is a string given to Image.Source, so the binding turns the name into an
            // image source.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageName), source: this));
            image.SetBinding(IsVisibleProperty, new Binding(nameof(ImageName), source: this, converter: new Converters.ValueToBoolConverter()));
            grid.SetBinding(Grid.ColumnSpacingProperty, new Binding(nameof(ImageTextSpacing), source: this));
            // The padding is on the grid, not on the ContentView, so the white background also
            // fills the padding.
            grid.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding(nameof(HorizontalControlPadding), source: this));
            grid.Children.Add(image, 0, 0);
            grid.Children.Add(label, 1, 0);
            // The chevron is fixed: a 12-wide image named chevron_cta that no property changes.
            grid.Children.Add(new Image { Source = "chevron_cta", WidthRequest = 12, VerticalOptions = LayoutOptions.Center }, 2, 0);
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            grid.GestureRecognizers.Add(tap);
            Content = grid;
        }
    }
}
