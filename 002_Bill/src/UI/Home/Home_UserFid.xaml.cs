/*
 * The account block for card holders, sized by HomeView.MonCompteFidBlockSize; its content is in
 * XAML.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_UserFid : ShadowContentView
    {
        public Home_UserFid()
        {
            HeightRequest = HomeView.MonCompteFidBlockSize;
            InitializeComponent();
        }
    }
}
