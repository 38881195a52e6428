/*
 * Grid-based tab bar button whose bindable properties carry its tab identity, icon name, label and
 * two tint colors. Toggling Selected runs the SelectedChanged callback, which repaints the image
 * and text either with TintSelected and a semibold font or with Tint and a regular font. Taps
 * arrive in TabButtonTapped and are re-raised as the Clicked event. A VoiceOver value set on the
 * button is copied onto its image.
 */
using Bill.AttachedProperties;
using Bill.UI.TabControl;
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.ModeNormal.TabControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabBarButton : Grid
	{
        /// <summary>
        /// TwoWay lets the control push Selected back to its binding source. The change callback
        /// does not run for the false default, so an unselected button keeps the colors set in the
        /// constructor.
        /// </summary>
        public static readonly BindableProperty SelectedProperty = BindableProperty.Create("Selected", typeof(bool), typeof(TabBarButton), false, BindingMode.TwoWay, null, SelectedChanged);
        public static readonly BindableProperty TabTypeProperty = BindableProperty.Create("TabType", typeof(TabInfo), typeof(TabBarButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create("ImageName", typeof(string), typeof(TabBarButton), null, BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(TabBarButton), null, BindingMode.TwoWay);
        /// <summary>
        /// These defaults are read from application resources when the type is first initialized,
        /// so Application.Current and these keys must exist by then. The "as Color?" cast gives
        /// null when the resource is not a Color.
        /// </summary>
        public static readonly BindableProperty TintProperty = BindableProperty.Create("Tint", typeof(Color), typeof(TabBarButton), Application.Current.Resources["TormeliaDisabledColor"] as Color?, BindingMode.TwoWay);
        public static readonly BindableProperty TintSelectedProperty = BindableProperty.Create("TintSelected", typeof(Color), typeof(TabBarButton), Application.Current.Resources["TormeliaPrimaryColor"] as Color?, BindingMode.TwoWay);

        public bool Selected
        {
            get => (bool)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        public TabInfo TabType
        {
            get => (TabInfo)GetValue(TabTypeProperty);
            set => SetValue(TabTypeProperty, value);
        }
        
        public string ImageName
        {
            get => (string)GetValue(ImageNameProperty);
            set => SetValue(ImageNameProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color Tint
        {
            get => (Color)GetValue(TintProperty);
            set => SetValue(TintProperty, value);
        }

        public Color TintSelected
        {
            get => (Color)GetValue(TintSelectedProperty);
            set => SetValue(TintSelectedProperty, value);
        }

        public event EventHandler Clicked;

        public TabBarButton()
		{
            InitializeComponent();

            // Colors are applied here from the default Tint. Later changes to Tint or TintSelected
            // do not repaint anything until Selected changes, because only SelectedChanged reads
            // them.
            TabButtonImage.ImageColor = Tint;
            TabButtonText.TextColor = Tint;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The VoiceOver attached value is forwarded to the image child so the accessibility
            // text sits on that element. Other property changes only reach the base handler.
            if(propertyName == AccessibilityProperty.VoiceOverProperty.PropertyName)
                TabButtonImage.SetValue(AccessibilityProperty.VoiceOverProperty, GetValue(AccessibilityProperty.VoiceOverProperty));
        }

        /// <summary>
        /// Static callback for SelectedProperty that casts bindable back to the button and swaps
        /// color and font together. For example, true gives TintSelected plus the SemiBoldFont
        /// resource, and false gives Tint plus RegularFont.
        /// </summary>
        private static void SelectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var myControl = (TabBarButton)bindable;
            if ((bool)newValue)
            {
                myControl.TabButtonImage.ImageColor = myControl.TintSelected;
                myControl.TabButtonText.TextColor = myControl.TintSelected;
                myControl.TabButtonText.FontFamily = (string)Application.Current.Resources["SemiBoldFont"];
            }
            else
            {
                myControl.TabButtonImage.ImageColor = myControl.Tint;
                myControl.TabButtonText.TextColor = myControl.Tint;
                myControl.TabButtonText.FontFamily = (string)Application.Current.Resources["RegularFont"];
            }
        }
        /// <summary>
        /// Drops the incoming sender and args and raises Clicked with this button as sender.
        /// Nothing happens if no handler is attached.
        /// </summary>
        public void TabButtonTapped(object sender, EventArgs e)
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
