using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons.Styles
{
    /// <summary>The styles of the coupon cells and pages (merged by them).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponsStyles : ResourceDictionary
    {
        public CouponsStyles()
        {
            InitializeComponent();
        }
    }
}
