using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile
{
	public partial class HomePaiementMobileView : Bill.Controls.Navigation.PageModal
	{
		public HomePaiementMobileView () : base(true, false)
		{
			InitializeComponent ();
		}
	}
}
