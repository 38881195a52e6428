/*
 * The account block for users without a card, sized by HomeView.MonCompteNoFidBlockSize; its
 * content is in XAML.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_UserNoFid : ShadowContentView
    {
        public Home_UserNoFid()
        {
            HeightRequest = HomeView.MonCompteNoFidBlockSize;
            InitializeComponent();
        }
    }
}
