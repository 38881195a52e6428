/*
 * The news home block; its height comes from HomeView.NewActuBlockSize before the XAML loads.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_News : ShadowContentView
    {
        public Home_News()
        {
            HeightRequest = HomeView.NewActuBlockSize;
            InitializeComponent();
        }
    }
}
