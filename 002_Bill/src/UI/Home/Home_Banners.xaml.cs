/*
 * Banner view whose height follows the screen width, plus room for the bottom margin that is
 * assigned after InitializeComponent runs.
 */
using CarouselView.FormsPlugin.Abstractions;

using Bill.Controls.Images;
using Bill.Controls.Containers;
using Bill.Helpers;
using Bill.AttachedProperties;

using Xamarin.Forms;

using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;

namespace Bill.UI.Home
{
	public partial class Home_Banners : ContentView
	{
	    private Thickness controlsMargins = new Thickness(0, 0, 0, 10);

        public Home_Banners()
		{
		    // The bottom margin is added so the margin does not eat into the banner; width 360
		    // gives 156 + 10 = 166.
		    HeightRequest = App.ScreenWidth * 0.43333334f + controlsMargins.Bottom;

			InitializeComponent();

		    Margin = controlsMargins;
		}
	}
}
