/*
 * The market home block; its height comes from HomeView.MarketBlockSize before the XAML loads.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_LeMarche : ShadowContentView
    {
        public Home_LeMarche()
        {
            HeightRequest = HomeView.MarketBlockSize;
            InitializeComponent();
        }
    }
}
