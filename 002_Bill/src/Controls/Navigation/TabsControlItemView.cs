using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    //Item used to define the title and content of a tab
    [ContentProperty("View")]
    public class TabsControlItemView : BindableObject
    {
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Plain property, not bindable: the tab content is set once from XAML as the content
        /// property and raises no change notification.
        /// </summary>
        public Layout View { get; set; }

        //the title property
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TabsControlItemView), null);
    }
}
