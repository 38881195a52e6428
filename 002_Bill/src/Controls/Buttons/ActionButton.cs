/*
 * Builds a tappable action from three bindable properties: an icon 30 units high and a label in
 * the app's primary colour, stacked with padding 10 and spacing 5. Each inner view binds to the
 * ActionButton itself, so values set or bound from outside reach the icon, label and tap
 * recognizer. The recognizer sits on the whole ContentView, so a touch on the padding also runs
 * Command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.Controls.Buttons
{
    /// <summary>An action of a screen: an icon above its text; a tap runs Command.</summary>
    public class ActionButton : ContentView
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ActionButton));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ActionButton));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ActionButton));

        public ImageSource Image { get => (ImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public ActionButton()
        {
            var icon = new Image { HeightRequest = 30, HorizontalOptions = LayoutOptions.Center };
            // The source is this control, not the BindingContext, so the icon follows Image even
            // when a screen's view model is the context.
            icon.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));
            var label = new Label { HorizontalTextAlignment = TextAlignment.Center, TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"] };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            var tap = new TapGestureRecognizer();
            // The tap runs Command with no parameter; while Command is null a tap does nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);
            Content = new StackLayout { Padding = 10, Spacing = 5, Children = { icon, label } };
        }
    }
}
