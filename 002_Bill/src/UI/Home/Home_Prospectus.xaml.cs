/*
 * A Xamarin.Forms grid block whose height is set from HomeView before its XAML loads.
 */
using Xamarin.Forms;

namespace Bill.UI.Home
{
    public partial class Home_Prospectus : Grid
    {
        public Home_Prospectus()
        {
            HeightRequest = HomeView.ProspectusBlockSize;
            InitializeComponent();
        }
    }
}
