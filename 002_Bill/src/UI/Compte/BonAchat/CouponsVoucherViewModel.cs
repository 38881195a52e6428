/*
 * Shows the loaded vouchers one at a time under a title that gives the current position. After the
 * base load, it selects the voucher whose id came in as a parameter. It forces screen brightness
 * to full while the page is visible and back to normal when it leaves.
 */
using Bill.Data;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Compte.BonAchat
{
    public class CouponsVoucherViewModel : CouponsVoucherViewModelBase
    {
        public string Title
        {
            get
            {
                try
                {
                    // With index 0 and three vouchers, this gives the view title followed by
                    // (1/3); if the collection is null, the exception falls through to the bare
                    // title.
                    return $"{TextResources.Compte_DetailBonAchat_TitreVue} ({CouponSelectedIndex + 1}/{CouponsVoucher.Count})";
                }
                catch (Exception)
                {
                    return TextResources.Compte_DetailBonAchat_TitreVue;
                }
            }
        }

        protected override async Task<bool> LoadAsync(bool forceServerData)
        {
            if (await base.LoadAsync(forceServerData) == false)
            {
                return false;
            }

            // The handler is attached only after a successful base load, and it keeps Title in
            // step with every later change of CouponSelectedIndex.
            PropertyChanged += CouponsVoucherViewModel_PropertyChanged;

            //Localiser le coupon selon l'id recu en parametre
            var currentCoupon = CouponsVoucher.FirstOrDefault(c => c.CouponId == CurrentCouponId);
            if (currentCoupon != null)
            {
                CouponSelectedIndex = CouponsVoucher.IndexOf(currentCoupon);
                RaisePropertyChanged(nameof(Title));
            }

            return true;
        }

        private void CouponsVoucherViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CouponSelectedIndex))
            {
                RaisePropertyChanged(nameof(Title));
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            DependencyService.Get<Services.Abstract.IBrightnessManagement>().ForceBrightnessFull();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            DependencyService.Get<Services.Abstract.IBrightnessManagement>().ForceBrightnessNormal();
        }
    }
}
