/*
 * Stacks a prize panel (provider logo, product image, name and date) under a face image in one
 * grid cell; the face is added last, so it covers the panel. Each tap anywhere on the control adds
 * 25 to Percent, up to 100, and the Percent change handler fades the face to match. IsScratching
 * is raised and lowered around each update, and Percent is two-way, so a bound view model can both
 * see and set the progress.
 */
using System;
using Bill.Controls.Images;
using Xamarin.Forms;

namespace Bill.Controls
{
    /// <summary>
    /// A scratch card: the card's face (BackgroundImage) covers the prize (product, provider,
    /// date). Each stroke of the finger (a tap) scratches a quarter of it, reported in Percent;
    /// IsScratching is true while a stroke lasts. Fully scratched, the face is gone.
    /// </summary>
    public class ScratchControl : ContentView
    {
        /// <summary>
        /// Four taps reveal the prize: 0, 25, 50, 75, 100.
        /// </summary>
        const int PercentPerStroke = 25;

        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(string), typeof(ScratchControl));
        public static readonly BindableProperty IsScratchingProperty = BindableProperty.Create(nameof(IsScratching), typeof(bool), typeof(ScratchControl), false, BindingMode.TwoWay);
        /// <summary>
        /// Opacity is 1 minus Percent/100, with Percent capped at 100: 25 gives 0.75, and 100 or
        /// more gives 0.
        /// </summary>
        public static readonly BindableProperty PercentProperty = BindableProperty.Create(nameof(Percent), typeof(int), typeof(ScratchControl), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ScratchControl)bindable)._face.Opacity = 1 - Math.Min((int)newValue, 100) / 100d);
        public static readonly BindableProperty ProductImageUrlProperty = BindableProperty.Create(nameof(ProductImageUrl), typeof(string), typeof(ScratchControl));
        public static readonly BindableProperty ProviderImageUrlProperty = BindableProperty.Create(nameof(ProviderImageUrl), typeof(string), typeof(ScratchControl));
        public static readonly BindableProperty ProductNameProperty = BindableProperty.Create(nameof(ProductName), typeof(string), typeof(ScratchControl));
        /// <summary>
        /// The default is DateTime.MinValue, which the date label would show as 01/01/0001.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(ScratchControl), default(DateTime));

        readonly Image _face = new Image { Aspect = Aspect.Fill };

        public string BackgroundImage { get => (string)GetValue(BackgroundImageProperty); set => SetValue(BackgroundImageProperty, value); }

        public bool IsScratching { get => (bool)GetValue(IsScratchingProperty); set => SetValue(IsScratchingProperty, value); }

        public int Percent { get => (int)GetValue(PercentProperty); set => SetValue(PercentProperty, value); }

        public string ProductImageUrl { get => (string)GetValue(ProductImageUrlProperty); set => SetValue(ProductImageUrlProperty, value); }

        public string ProviderImageUrl { get => (string)GetValue(ProviderImageUrlProperty); set => SetValue(ProviderImageUrlProperty, value); }

        public string ProductName { get => (string)GetValue(ProductNameProperty); set => SetValue(ProductNameProperty, value); }

        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }

        public ScratchControl()
        {
            var product = new WebImage { HeightRequest = 120 };
            product.SetBinding(Image.SourceProperty, new Binding(nameof(ProductImageUrl), source: this));
            var provider = new WebImage { HeightRequest = 40 };
            provider.SetBinding(Image.SourceProperty, new Binding(nameof(ProviderImageUrl), source: this));
            var name = new Label { HorizontalTextAlignment = TextAlignment.Center };
            name.SetBinding(Label.TextProperty, new Binding(nameof(ProductName), source: this));
            var date = new Label { HorizontalTextAlignment = TextAlignment.Center };
            // Formatted as day/month/year, with a two-digit day and month.
            date.SetBinding(Label.TextProperty, new Binding(nameof(Date), source: this, stringFormat: "{0:dd/MM/yyyy}"));
            _face.SetBinding(Image.SourceProperty, new Binding(nameof(BackgroundImage), source: this));

            var stroke = new TapGestureRecognizer();
            stroke.Tapped += (sender, e) => Scratch();
            // The recogniser is attached to the control itself, so a tap on the face or on the
            // prize panel counts.
            GestureRecognizers.Add(stroke);
            // Grid children are drawn in order, so _face lies on top until its opacity reaches 0.
            Content = new Grid
            {
                Children =
                {
                    new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { provider, product, name, date } },
                    _face
                }
            };
        }

        void Scratch()
        {
            // A finished card ignores further taps, so IsScratching is not raised again.
            if (Percent >= 100)
                return;
            // Both IsScratching changes happen in the same call, so bound listeners see true and
            // then false around the Percent update. Example: Percent 75 becomes min(100, 100) =
            // 100.
            IsScratching = true;
            Percent = Math.Min(100, Percent + PercentPerStroke);
            IsScratching = false;
        }
    }
}
