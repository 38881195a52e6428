/*
 * Presents a three-state yes/no choice held in the nullable IsToggled bindable property: null
 * means nothing is chosen, true means yes and false means no. Tapping either side runs YesCmd or
 * NoCmd, which write IsToggled. The change callback then recolours the labels, frames and box
 * views of both sides from the application's resource colours, so the chosen side shows the
 * primary colour with white text. The public label and frame fields are filled in the constructor
 * from the named XAML views, and the callback reads them, so they must be set before any value
 * change reaches it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YesNoSwitch : Grid
    {
        /// <summary>
        /// Binds two-way by default, so a value set by a tap flows back to the bound source
        /// property. The default value of a bool? is null, which means no choice.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool?), typeof(YesNoSwitch), propertyChanged: IsToggledChanged, defaultBindingMode: BindingMode.TwoWay);

        public bool? IsToggled
        {
            get { return (bool?)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        public Command YesCmd
        {
            // Builds a new Command on every read, and each one calls YesClicked with no parameter.
            get { return new Command(YesClicked); }
        }
        public Command NoCmd
        {
            get { return new Command(NoClicked); }
        }

        public Label YesLabel;
        public Label NoLabel;
        public Frame YesFrame;
        public Frame NoFrame;

        public YesNoSwitch()
        {
            InitializeComponent();
            // These assignments must follow InitializeComponent, which creates the named views.
            // Before it the views are null, and the colour callback would fail on them.
            YesLabel = YesLabelView;
            NoLabel = NoLabelView;
            YesFrame = YesFrameView;
            NoFrame = NoFrameView;
        }

        static void IsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static and shared by every instance, so it recovers the control that
            // changed from the bindable argument.
            var switchElement = (YesNoSwitch)bindable;

            if (newValue == null)
            {
                // Back to no choice: both sides take the unselected colours.
                switchElement.YesLabel.TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.YesLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.YesFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoLabel.TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.NoLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.YesBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                return;
            }

            // Unboxes the new value. True highlights the yes side with white text on the primary
            // colour and resets the no side to the unselected colours; false does the mirror
            // image.
            if ((bool)newValue)
            {
                switchElement.YesLabel.TextColor = Color.White;
                switchElement.YesLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.YesFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.NoLabel.TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.NoLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.YesBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.NoBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
            }
            else
            {
                switchElement.YesLabel.TextColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.YesLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.YesFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoLabel.TextColor = Color.White;
                switchElement.NoLabel.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.NoFrame.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                switchElement.YesBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"];
                switchElement.NoBoxView.BackgroundColor = (Color)Application.Current.Resources["TormeliaPrimaryColor"];
            }
        }

        void YesClicked()
        {
            // Tapping yes when the value is already true does nothing. From null or from false it
            // sets true, which runs the callback and highlights yes.
            if (IsToggled != null && IsToggled.Value)
            { 
                return; 
            }
            IsToggled = true;
        }

        void NoClicked()
        {
            // Mirrors YesClicked: it returns only when the value is already false, and otherwise
            // moves null or true to false.
            if (IsToggled != null && !IsToggled.Value) 
            { 
                return; 
            }
            IsToggled = false;
        }
    }
}
