using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Tickets
{
    /// <summary>
    /// The address the bill goes to, which can be changed before sending the request.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAddressSelectionView : TabContentView
    {
        public BillAddressSelectionView()
        {
            InitializeComponent();
        }
    }
}
