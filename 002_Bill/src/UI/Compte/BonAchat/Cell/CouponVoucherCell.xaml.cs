using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.BonAchat.Cell
{
    /// <summary>
    /// A voucher's tile in the account's row of vouchers: its logo, amount and origin.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponVoucherCell : ViewCell
    {
        public CouponVoucherCell()
        {
            InitializeComponent();
        }
    }
}
