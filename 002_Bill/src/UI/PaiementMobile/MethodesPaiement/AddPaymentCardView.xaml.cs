/*
 * Code-behind for the add-payment-card modal page; it only builds the XAML-compiled layout on top
 * of PageModal.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PaiementMobile.MethodesPaiement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPaymentCardView : PageModal
    {
        public AddPaymentCardView() : base() 
        {
            InitializeComponent();
        }
    }
}
