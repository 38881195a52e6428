/*
 * Code-behind for the pending-payment result page; it builds the XAML-compiled layout on
 * PageModal, passing false for both base arguments.
 */
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.PendingPayment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultPendingPaymentView : PageModal
    {
        public ResultPendingPaymentView() : base(false, false)
        {
            InitializeComponent();
        }
    }
}
