using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Tickets
{
    /// <summary>
    /// The receipt's items to bill: the unbilled ones can be ticked, the billed ones are shown
    /// greyed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillItemsSelectionView : TabContentView
    {
        public BillItemsSelectionView()
        {
            InitializeComponent();
        }
    }
}
