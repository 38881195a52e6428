/*
 * A Grid that shows a header in row 0 and a content view in row 1 that starts hidden. Both
 * bindable properties share one change callback, which builds the layout once both views are set.
 * ChangeContentVisibilityCommand then toggles the content's visibility and raises a change
 * notification for IsOpen, so it must run only after the build.
 */
using Xamarin.Forms;

namespace Bill.UI.PCE.TrustBadge {
	public partial class Expander : Grid {
        public static readonly BindableProperty HeaderViewProperty = BindableProperty.Create("HeaderView", typeof(Layout), typeof(Expander), null, BindingMode.OneWay, null, ViewElementSet);
        public static readonly BindableProperty ContentViewProperty = BindableProperty.Create("ContentView", typeof(Layout), typeof(Expander), null, BindingMode.OneWay, null, ViewElementSet);
        private StackLayout _stackLayoutContent;

        public Command ChangeContentVisibilityCommand => new Command(ChangeContentVisibility);

        /// <summary>
        /// False until BuildView has created the content wrapper.
        /// </summary>
        public bool IsOpen => _stackLayoutContent != null && _stackLayoutContent.IsVisible;

        public Expander()
        {
            InitializeComponent();
        }

        public Layout HeaderView
        {
            get => (Layout)GetValue(HeaderViewProperty);
            set => SetValue(HeaderViewProperty, value);
        }

        public Layout ContentView
        {
            get => (Layout)GetValue(ContentViewProperty);
            set => SetValue(ContentViewProperty, value);
        }

        private static void ViewElementSet(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;

            // Returns until both views are set, so either property can be assigned first.
            if (expander.HeaderView == null || expander.ContentView == null)
            {
                return;
            }

            expander.BuildView();
        }

        private void BuildView()
        {
            Children.Add(HeaderView);
            // The header takes no touch input itself.
            HeaderView.InputTransparent = true;

            _stackLayoutContent = new StackLayout { IsVisible = false };
            _stackLayoutContent.Children.Add(ContentView);
            SetRow(_stackLayoutContent, 1);
            Children.Add(_stackLayoutContent);
        }

        private void ChangeContentVisibility()
        {
            _stackLayoutContent.IsVisible = !_stackLayoutContent.IsVisible;
            // IsOpen is computed, so bindings learn of the change only through this call.
            OnPropertyChanged("IsOpen");
        }
	}
}
