/*
 * Tab content page with no logic of its own; the constructor loads its layout from the paired
 * XAML.
 */
using FFImageLoading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.BonAchat
{
	public partial class CouponsVoucherView : Bill.Controls.Navigation.TabContentView
	{
		public CouponsVoucherView()
		{
			InitializeComponent();
		}
	}
}
