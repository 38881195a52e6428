/*
 * Code-behind for the ticket detail tab, which only loads its XAML layout.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Bill.UI.Tickets
{
    public partial class TicketDetailView : TabContentView
    {
        public TicketDetailView()
        {
            InitializeComponent();
        }
    }
}
