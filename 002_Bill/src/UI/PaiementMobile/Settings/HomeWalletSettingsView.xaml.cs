/*
 * Code-behind for a modal page that builds its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.Settings
{
	public partial class HomeWalletSettingsView : Bill.Controls.Navigation.PageModal
	{
		public HomeWalletSettingsView () : base(true, false)
		{
			// Must run before any named XAML element is used.
			InitializeComponent ();
		}
	}

}
