/*
 * Code-behind for a tab content page whose XAML is compiled at build time; the constructor only
 * loads that markup.
 */
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.UI.Coupons;
using Bill.UI.Jeux.Grattage;
using Bill.UI.OnBoarding;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Bill.Controls.Containers.CarouselViewControlExtended;

namespace Bill.UI.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TutorialView : TabContentView
	{
		public TutorialView ()
		{
			InitializeComponent ();
		}
	}
}
