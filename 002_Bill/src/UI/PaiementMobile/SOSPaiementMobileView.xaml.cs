/*
 * Code-behind for the SOS mobile payment modal page, which passes false, false to PageModal and
 * loads the compiled XAML.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.UI.PaiementMobile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SOSPaiementMobileView : PageModal
    {
        public SOSPaiementMobileView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
