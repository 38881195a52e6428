using Bill.Controls.Navigation;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Tickets
{
    /// <summary>
    /// The receipts grouped by store, each with the copies of its bills, under the paperless
    /// receipt banner.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketListView : TabContentView
    {
        public TicketListView()
        {
            InitializeComponent();
        }
    }
}
