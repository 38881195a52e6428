/*
 * Loads the voucher list through the cache service and keeps the vouchers that are accessible and
 * whose activation end date is today or later. It sorts them by end date and builds display labels
 * on each before publishing them as an observable collection. The id parameter picks the current
 * voucher for derived views, and a command shows the general conditions from the same loaded info.
 * Cache and server loads share one path and differ only in whether server data is forced.
 */
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.BonAchat;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Compte.BonAchat
{
    public class CouponsVoucherViewModelBase : ViewModelCacheAware
    {
        internal const string CouponVoucherIdKey = "id";
        private ObservableCollection<Voucher> _couponsVoucher;
        private bool _hasCouponsVoucher;
        private int _couponSelectedIndex;
        public Models.BonAchat.VoucherInfo voucherInfo;
        /// <summary>
        /// Holds every voucher from the last load, before the date and accessibility filters are
        /// applied.
        /// </summary>
        protected List<Voucher> _allcouponsVoucher;

        public Command ShowConditionsCommand { get; set; }
        public string CurrentCouponId { get; protected set; }

        public ObservableCollection<Voucher> CouponsVoucher
        {
            get { return _couponsVoucher; }
            // Replacing the collection also recomputes HasCouponsVoucher, so a null or empty list
            // sets it false.
            set { if (Set(() => CouponsVoucher, ref _couponsVoucher, value)) HasCouponsVoucher = _couponsVoucher != null && _couponsVoucher.Any(); }
        }

        public bool HasCouponsVoucher
        {
            get { return _hasCouponsVoucher; }
            set { Set(() => HasCouponsVoucher, ref _hasCouponsVoucher, value); }
        }

        public int CouponSelectedIndex
        {
            get { return _couponSelectedIndex; }
            set { Set(() => CouponSelectedIndex, ref _couponSelectedIndex, value); }
        }

        //Constructeur
        public CouponsVoucherViewModelBase() : base(LoadingMode.LoadFromCacheOrServer, StatisticsInfo.Modules.Vouchers, TrackView.None)
        {
            ShowConditionsCommand = new Command(() => { ShowConditions(); });
        }

        internal override void AddParameter(string key, string value)
        {
            base.AddParameter(key, value);

            // Recomputed after every added parameter, it takes the first parameter keyed id, or
            // null when none has been added.
            CurrentCouponId = Parameters.FirstOrDefault(parameter => parameter.Key == CouponVoucherIdKey)?.Value;
        }

        /// <summary>
        /// Charge les coupons en "Background"
        /// </summary>
        public override async Task<bool> LoadDataFromCache()
        {
            return await LoadAsync(false);
        }

        public override async Task<bool> LoadDataFromServer()
        {
            return await LoadAsync(true);
        }

        protected virtual async Task<bool> LoadAsync(bool forceServerData)
        {
            //recuperer les informations relatif aux coupons
            voucherInfo = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<VoucherInfo>(ServiceDescriptor.LISTE_VOUCHER, ViewModelCancellationToken, forceServerData);
            if (voucherInfo == null)
            {
                // False tells the caller nothing was loaded, and the published collection is left
                // as it was.
                return false;
            }

            List<Voucher> vouchers;
            try
            {
                _allcouponsVoucher = voucherInfo.Vouchers;
                // Compares calendar dates only, so a voucher ending today stays and one that ended
                // yesterday is dropped; any exception here, such as a null voucher list, yields an
                // empty list.
                vouchers = voucherInfo.Vouchers.Where(coupon => coupon.ActivationEndDate.Date >= System.DateTime.Now.Date).OrderBy(c => c.ActivationEndDate).ToList() ?? new List<Voucher>();
            }
            catch
            {
                vouchers = new List<Voucher>();
            }

            //charger uniquement ceux dont l'utilisateur possede le code barre
            vouchers = vouchers.Where(c => c.VoucherIsAccessible).ToList();

            //Ajouter les textes sur ces coupons
            ComputeLabels(vouchers, voucherInfo);
            // Labels are written before publishing, so bound views see complete voucher objects.
            CouponsVoucher = new ObservableCollection<Voucher>(vouchers);

            return true;
        }

        //Voir les conditions
        private void ShowConditions()
        {
            if (CouponsVoucher == null || voucherInfo == null)
            {
                return;
            }
            // The check guards the list and voucherInfo, which is read here for the general terms.
            MessageHelper.DisplayInformation(Data.TextResources.Compte_BonAchat_CGUTitre, voucherInfo.CouponVoucherGeneralConditions);
        }

        protected void ComputeLabels(List<Voucher> voucherCoupons, VoucherInfo cgu)
        {
            //construire les chaines qui serviront d'affichate sur les modeles
            foreach (Voucher c in voucherCoupons)
            {
                c.VoucherDescriptionLabel = string.Format(Data.TextResources.Compte_BonAchat_Description, c.VoucherOrigin);
                c.VoucherDiscountLabel = string.Format(Data.TextResources.Compte_BonAchat_Reduction, c.DiscountText);
                c.VoucherDescriptionAndDiscountLabel = c.VoucherDescriptionLabel + " " + c.VoucherDiscountLabel;

                // The conditions template from the loaded info receives the current store name,
                // the begin date and the activation end date as format arguments 0, 1 and 2.
                c.VoucherConditionsAllLabel = string.Format(cgu.CouponVoucherConditions, App.AppContext.CurrentMagasin.Name, c.VoucherBeginDate.ToFormattedAbstractDate(), c.ActivationEndDate.ToFormattedAbstractDate());

                //Recuperer les trois parties du CGU
                string[] linesOfText = c.VoucherConditionsAllLabel.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);
                // With fewer than three lines the index error is swallowed, so the earlier parts
                // are set and the later ones keep their previous values.
                try
                {
                    c.VoucherConditionsPartOneLabel = linesOfText[0];
                    c.VoucherConditionsPartTwoLabel = linesOfText[1];
                    c.VoucherConditionsPartThreeLabel = linesOfText[2];
                }
                catch { }
            }
        }
    }
}
