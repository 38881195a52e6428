/*
 * Constructs a list cell whose layout comes from its paired XAML markup, loaded by
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace Bill.UI.Coupons.Cells
{
	public partial class CouponCell : ViewCell
	{
		public CouponCell()
		{
			InitializeComponent();
		}
	}
}
