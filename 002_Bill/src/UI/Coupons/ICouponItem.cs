/*
 * Coupon item contract with an on-card flag and a settable index.
 */
namespace Bill.UI.Coupons
{
    public interface ICouponItem
    {
        bool OnCard { get; }
        int Index { get; set; }
    }
}
