/*
 * Code-behind for a modal page that loads its compiled XAML layout, passing false for both base
 * constructor flags.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CGUConsultationView : PageModal
	{
        public CGUConsultationView () : base(false,false)
		{
			InitializeComponent ();
		}

	}
}
