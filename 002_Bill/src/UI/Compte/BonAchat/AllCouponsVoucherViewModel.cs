/*
 * Builds the single list of every voucher the page shows. LoadAsync runs the base load, then
 * appends the inaccessible vouchers after the CouponsVoucher items. It flags the two ends of that
 * list and publishes it together with an emptiness flag. The command opens a fresh details view
 * model for a tapped voucher, passing its coupon id through the tab navigation.
 */
using Bill.Converters;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bill.Models.BonAchat;
using Bill.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Compte.BonAchat
{
    public class AllCouponsVoucherViewModel : CouponsVoucherViewModelBase
    {
        public Command<Voucher> GoToCouponsVoucherDetailsCommand { get; private set; }

        bool _noCoupons;
        /// <summary>
        /// True when the merged list is empty; it is set right after AllCouponsVoucher on each load
        /// that reaches the end.
        /// </summary>
        public bool NoCoupons
        {
            get { return _noCoupons; }
            set { Set(() => NoCoupons, ref _noCoupons, value); }
        }

        ObservableCollection<Voucher> _allCouponsVoucher;
        public ObservableCollection<Voucher> AllCouponsVoucher
        {
            get { return _allCouponsVoucher; }
            set { Set(() => AllCouponsVoucher, ref _allCouponsVoucher, value); }
        }

        public AllCouponsVoucherViewModel()
        {
            GoToCouponsVoucherDetailsCommand = new Command<Voucher>(GoToCouponsVoucherDetails);
        }

        protected override async Task<bool> LoadAsync(bool forceServerData)
        {
            await base.LoadAsync(forceServerData);

            // A null CouponsVoucher returns false before anything is published, so the previous
            // list and NoCoupons stay as they were.
            if (CouponsVoucher == null)
            {
                return false;
            }

            // The earliest activation end date comes first, and ComputeLabels runs only on these
            // items before they are appended.
            List<Voucher> usedOrExpiredCouponVouchers = _allcouponsVoucher.Where(c => !c.VoucherIsAccessible).OrderBy(c => c.ActivationEndDate).ToList();
            ComputeLabels(usedOrExpiredCouponVouchers, voucherInfo);

            List<Voucher> allVouchers = new List<Voucher>(CouponsVoucher);
            allVouchers.AddRange(usedOrExpiredCouponVouchers);

            // With a single voucher, the same item gets both flags.
            if (allVouchers.Any())
            {
                allVouchers.First().IsFirstItem = true;
                allVouchers.Last().IsLastItem = true;
            }

            AllCouponsVoucher = new ObservableCollection<Voucher>(allVouchers);
            NoCoupons = !allVouchers.Any();

            return true;
        }

        void GoToCouponsVoucherDetails(object couponVoucherObject)
        {
            Voucher couponVoucher = (Voucher)couponVoucherObject;
            // Only accessible vouchers open their details, as on the account screen: the details
            // list no used or expired one.
            if (couponVoucher.VoucherIsAccessible)
            {
                CouponsVoucherViewModel viewModel = new CouponsVoucherViewModel();
                viewModel.AddParameter(CouponVoucherIdKey, couponVoucher.CouponId);
                NavigationService.PushViewFromTabControl(viewModel);
            }
        }
    }
}
