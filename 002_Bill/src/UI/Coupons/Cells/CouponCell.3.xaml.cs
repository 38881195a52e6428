using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bill.Models.Coupons;

namespace Bill.UI.Coupons.Cells
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class CouponCell : ViewCell
    {
        /// <summary>
        /// Bindable flag for the cell, false unless set.
        /// </summary>
        public static readonly BindableProperty CanAddProperty =
            BindableProperty.Create("CanAdd", typeof(bool), typeof(CouponCell), false);

        public CouponCell ()
		{         
            // Loads the compiled XAML layout.
            InitializeComponent ();
        }
    }
}
