/*
 * The scan home block; its height comes from HomeView.ScanAchatBlockSize before the XAML loads.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_ScanAchat : ShadowContentView
    {
        public Home_ScanAchat()
        {
            HeightRequest = HomeView.ScanAchatBlockSize;
            InitializeComponent();
        }
    }
}
