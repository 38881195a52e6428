/*
 * Header cell for one tab that shows its title and restyles itself whenever IsSelected changes.
 * The constructor applies the style right after InitializeComponent, and the IsSelected
 * property-changed callback applies it again on each change. Selected headers get a white
 * background with the title in the TormeliaPrimaryColor resource. Others get the
 * ColorTabsNotSelected resource as background with black text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Navigation
{
    //item used to define the header of a tab (title)
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabsControlItemHeaderView : Grid
    {
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TabsControlItemHeaderView), null);
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(TabsControlItemHeaderView), false, propertyChanged: IsSelectedChanged);
        public TabsControlItemHeaderView()
        {
            InitializeComponent();

            // Needed because the default IsSelected value of false raises no change callback, so
            // the unselected style would otherwise not be applied.
            UpdateUI();
        }

        private static void IsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TabsControlItemHeaderView)bindable).UpdateUI();
        }

        /// <summary>
        /// Both colour keys are read from the application resources each time the style is applied.
        /// </summary>
        private void UpdateUI()
        {
            if (IsSelected)
            {
                this.BackgroundColor = Color.White;
                LabelTitle.TextColor = (Color)App.Current.Resources["TormeliaPrimaryColor"];
            }
            else
            {
                this.BackgroundColor = (Color)App.Current.Resources["ColorTabsNotSelected"];
                LabelTitle.TextColor = Color.Black;
            }
        }
    }
}
