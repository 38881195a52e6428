using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.ListeMemo
{
    /// <summary>
    /// Adds a product to the memo: typed (the text as typed, or one of the suggestions for it) or
    /// scanned.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListeMemoAddView : TabContentView
    {
        public ListeMemoAddView()
        {
            InitializeComponent();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            SearchEntry.Focus();
        }
    }
}
