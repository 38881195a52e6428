/*
 * Builds a tappable square tile: a grid with a painted gradient backdrop, a tinted image above an
 * upper-cased caption, and a gesture overlay on top. The ImageName and Text bindable properties
 * push their new values into the child image and label through static change callbacks. The
 * overlay reports touches back to this instance: touch-down dims the backdrop, and release or a
 * tap restores it. A tap also runs the bound Command.
 */
using System;
using Bill.Controls.Containers;
using Bill.Controls.Images;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
namespace Bill.Controls.Buttons
{
    public class CTASquare : Grid, IGestureOverlayListener
    {
        /// <summary>
        /// The command run on a tap; while it is null, taps do nothing beyond the touch-down fade.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                propertyName: nameof(Command),
                returnType: typeof(Command),
                declaringType: typeof(CTASquare),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay
            );

        public Command Command
        {
            get => (Command)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Changes go through ImageChanged, which loads the name as a file source.
        /// </summary>
        public static readonly BindableProperty ImageNameProperty =
            BindableProperty.Create(
                propertyName: nameof(ImageName),
                returnType: typeof(string),
                declaringType: typeof(CTASquare),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: ImageChanged
            );

        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        /// <summary>
        /// Changes go through TextChanged, which shows the value upper-cased.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: nameof(Text),
                returnType: typeof(string),
                declaringType: typeof(CTASquare),
                defaultValue: "",
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: TextChanged
            );

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        // Child
        private ImageExtended _image;
        private Label _text;

        /// <summary>
        /// The full-tile backdrop whose opacity is animated to show touch feedback.
        /// </summary>
        private SKCanvasView _canvas;


        /// <summary>
        /// The application resources must already define ColorTormeliaAccentPressed, and
        /// ColorLightGrey for painting, because both are read by key.
        /// </summary>
        public CTASquare()
        {
            _image = new ImageExtended();
            _text = new Label { FontAttributes = FontAttributes.Bold };

            _canvas = new SKCanvasView();

            // Definitions
            RowSpacing = (3);
            ColumnSpacing = (0);

            // The 5-unit outer columns and rows form a border around the content, and the canvas
            // and overlay span the whole grid.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width= new GridLength(5, GridUnitType.Absolute)} ,
                new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength (5, GridUnitType.Absolute) }
            };

            // The star row gives the image all height left over after the auto-sized caption row
            // and the two 5-unit edges.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute)},
                new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute)},
            };

            BackgroundColor = Color.Transparent;

            _canvas.PaintSurface += _canvas_PaintSurface;

            Grid.SetRow(_canvas, 0);
            Grid.SetColumn(_canvas, 0);
            Grid.SetRowSpan(_canvas, 4);
            Grid.SetColumnSpan(_canvas, 3);

            // Added first so it sits beneath the image, the label and the overlay.
            Children.Add(_canvas);

            // Image
            if (!string.IsNullOrEmpty(ImageName))
            {
                _image.Source = ImageSource.FromResource(ImageName);
            }

            _image.TintColor = (Color)Application.Current.Resources["ColorTormeliaAccentPressed"];
            _image.HorizontalOptions = LayoutOptions.Center;

            Grid.SetRow(_image, 1);
            Grid.SetColumn(_image, 1);
           
            Children.Add(_image);

            // Text
            if (!string.IsNullOrEmpty(Text))
            {
                _text.Text = Text.ToUpper();
            }

            _text.HorizontalOptions = LayoutOptions.Center;
            _text.HorizontalTextAlignment = TextAlignment.Center;
            _text.TextColor = Color.Black;
            _text.FontSize = 12;

            Grid.SetRow(_text, 2);
            Grid.SetColumn(_text, 1);

            Children.Add(_text);


            // Tactile
            GestureOverlay gestureOverlay = new GestureOverlay(this);
            gestureOverlay.HorizontalOptions = LayoutOptions.Fill;
            gestureOverlay.VerticalOptions = LayoutOptions.Fill;

            // No column is set, so it starts in column 0 and spans all three. Being added last, it
            // lies above every other child and receives the touches.
            Grid.SetRow(gestureOverlay, 0);
            Grid.SetRowSpan(gestureOverlay, 4);
            Grid.SetColumnSpan(gestureOverlay, 3);

            Children.Add(gestureOverlay);
        }



        private void _canvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            int width = e.Info.Width;
            int height = e.Info.Height;

            using (var paint = new SKPaint())
            {
                var surface = e.Surface;
                var canvas = surface.Canvas;
                // Fills from the top of the canvas to its full pixel height. With the stop at 0.3
                // and clamping, a 100-pixel-high canvas stays solid white down to y = 30 and then
                // blends to light grey at y = 100.
                canvas.Clear(Color.Transparent.ToSKColor());

                using (var shader = SKShader.CreateLinearGradient(
                    new SKPoint(0, 0),
                    new SKPoint(0, height),
                    new SKColor[] { new SKColor(255, 255, 255), new SKColor(242, 242, 242) },
                    new float[] { 0.3f, 1 },
                    SKShaderTileMode.Clamp))
                {
                    paint.Shader = shader;
                    canvas.DrawPaint(paint);
                }
            }

            // Sets the grid's own background, which lies behind the canvas. When showFocus fades
            // the canvas to half opacity, this grey shows through. Until the first paint, the
            // background stays transparent.
            BackgroundColor = (Color)Application.Current.Resources["ColorLightGrey"];
        }

        private static void ImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CTASquare ctaSquare = bindable as CTASquare;
            string image = newValue?.ToString();
            // A null or empty value leaves the previous image in place, and the same holds for an
            // empty caption in TextChanged.
            if (!string.IsNullOrEmpty(image))
            {
                var imageSource = ImageSource.FromFile(image);
                ctaSquare._image.Source = imageSource;
            }
        }

        private static void TextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CTASquare ctaSquare = bindable as CTASquare;
            string text = newValue?.ToString();
            if (!string.IsNullOrEmpty(text))
            {
                ctaSquare._text.Text = text.ToUpper();
            }

        }



        // IGestureOverlayListener

        public void OnTapEvent(GestureOverlayTapEvent e)
        {
            if (Command != null)
            {
                // Restores full opacity before the command runs, so the tile does not stay dimmed.
                hideFocus();
                Command.Execute(null);
            }
        }

        public void OnDoubleTapEvent(GestureOverlayTapEvent e)
        {
        }

        public void OnPanEvent(GestureOverlayPanEvent e)
        {
        }

        public void OnPinchEvent(GestureOverlayPinchEvent e)
        {
        }

        public void OnTouchDown(GestureOverlayTapEvent e)
        {
            showFocus();
        }

        private void showFocus()
        {
            // Fades to half opacity over 90 ms. hideFocus reverses it with the same duration and
            // easing.
            _canvas.FadeTo(0.5, 90, Easing.CubicIn);
        }

        public void OnTouchRelease()
        {
            hideFocus();
        }

        private void hideFocus()
        {
            _canvas.FadeTo(1, 90, Easing.CubicIn);
        }

    }

}
