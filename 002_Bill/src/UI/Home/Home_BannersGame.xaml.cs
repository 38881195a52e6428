/*
 * Carousel strip whose height is set from the screen width before its XAML components are built.
 */
using CarouselView.FormsPlugin.Abstractions;

using Bill.Controls.Images;
using Bill.Helpers;
using Bill.Controls.Containers;
using Bill.AttachedProperties;

using Xamarin.Forms;

using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Bill.UI.Home
{
	public partial class Home_BannersGame : CarouselViewControlExtended
    {
        public Home_BannersGame()
		{
		    // Scales with width alone; width 375 gives 80.
		    HeightRequest = App.ScreenWidth * 0.21333334f;

			InitializeComponent();
	    }
    }
}
