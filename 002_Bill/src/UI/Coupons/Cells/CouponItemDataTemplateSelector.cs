/*
 * Picks the cell layout for each item in a coupon list: header items get a CouponItemHeaderCell
 * template and every other item gets a CouponCell template. Each template is built on first
 * request and reused afterwards.
 */
using Xamarin.Forms;

namespace Bill.UI.Coupons.Cells
{
    public class CouponItemDataTemplateSelector : DataTemplateSelector
    {
        DataTemplate _couponItemHeaderTemplate;
        DataTemplate _couponTemplate;


        /// <summary>
        /// Built lazily on the first call and cached, so every header item receives the same
        /// template instance.
        /// </summary>
        DataTemplate CouponItemHeaderTemplate
        {
            get
            {
                if (_couponItemHeaderTemplate == null)
                {
                    _couponItemHeaderTemplate = new DataTemplate(typeof(CouponItemHeaderCell));
                }

                return _couponItemHeaderTemplate;
            }
        }

        DataTemplate CouponTemplate
        {
            get
            {
                if (_couponTemplate == null)
                {
                    _couponTemplate = new DataTemplate(typeof(CouponCell));
                }

                return _couponTemplate;
            }
        }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any other item, including null, fails this type test and falls through to
            // CouponTemplate.
            if(item is Models.Coupons.CouponHeaderItem ) {
                return CouponItemHeaderTemplate;
            }

            return CouponTemplate;
        }
    }
}
