/*
 * A small home block sized by HomeView.SmallBlockSize; its content is declared in the XAML.
 */
using Bill.Controls.Containers;

namespace Bill.UI.Home
{
    public partial class Home_PCEIncitation : ShadowContentView
    {
        public Home_PCEIncitation()
        {
            HeightRequest = HomeView.SmallBlockSize;
            InitializeComponent();
        }
    }
}
