using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponItemHeaderCell : ViewCell
    {
        /// <summary>A tap on the header offers the tab's other headers to jump to.</summary>
        public Command<bool> ChangeHeaderCommand => CouponsViewModel.Current.ChangeHeaderCommand;

        public CouponItemHeaderCell()
        {
            InitializeComponent();
        }
    }
}
