/*
 * Static helpers for the coupon list: they filter and sort coupons that are still valid, add a
 * coupon to the card through an HTTP post, read the coupon list from the server or the cache, and
 * add a coupon to the memo list. AddCouponIntoCard and GetCouponData share one single-permit
 * semaphore, so writing the coupon info to the cache never overlaps a cache read or a server
 * fetch. After a successful add, the changed coupon is stored by inserting the whole CouponsInfo
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bill.Models.Coupons;
using Bill.Models.Liste;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;

using Xamarin.Forms;

namespace Bill.UI.Coupons
{
    public static class CouponsManager
    {
        internal static IQueryable<Coupon> GetValidOrderedCoupons(CouponsInfo couponsInfo)
        {
            try
            {
                // Compares calendar days only, so a coupon ending today at 00:00 is kept and one
                // that ended yesterday at 23:59 is dropped. Ties on end date are broken by
                // CouponId. A null info or a null CouponData gives an empty queryable.
                return couponsInfo?.CouponData?
                        .Where(coupon => coupon.ActivationEndDate.Date >= DateTime.Now.Date)
                        .OrderBy(c => c.ActivationEndDate)
                        .ThenBy(c => c.CouponId)
                        .AsQueryable() ??
                        new List<Coupon>().AsQueryable();
            }
            catch
            {
                // Any exception raised while filtering or sorting also yields an empty result
                // instead of propagating.
                return new List<Coupon>().AsQueryable();
            }
        }

        internal static async Task<bool> AddCouponIntoCard(CouponsInfo couponsInfo, Coupon coupon)
        {
            var coupEan = new CouponAddPayload()
            {
                Id = coupon.CouponId,                
                DaysForActivation = coupon.DaysForActivation,
                Token = App.AppContext.Token
            };
            // Only BR coupons carry the extra offer id, and they are also posted to a different
            // endpoint.
            if (coupon.Type == Coupon.CouponType.BR)
            {
                coupEan.IxneliaOffreId = coupon.IxneliaOffreId;
            }
            var response = await DependencyService.Get<HttpService>(DependencyFetchTarget.GlobalInstance)
                .Post<GenericResponse<CouponAddResponse>>((coupon.Type == Coupon.CouponType.BR) ? ServiceDescriptor.AJOUTER_BON_IXNELIA : ServiceDescriptor.AJOUTER_BON_FENMELIN,
                                                          coupEan);
            // On failure the method returns before the coupon, the counter or the cache is
            // touched.
            if (response == null || !response.IsSuccessfull())
            {
                return false;
            }

            // Only the first three successful adds are tagged, each with its own event. Once the
            // counter reaches 3 it is no longer incremented and nothing more is tagged.
            switch (App.AppContext.NumberAddCoupon)
            {
                case 0:
                    DependencyService.Get<NorlavexService>(DependencyFetchTarget.GlobalInstance).TagEvent(NorlavexService.TrackEvent.AjoutBonCarte);
                    App.AppContext.NumberAddCoupon++;
                    break;
                case 1:
                    DependencyService.Get<NorlavexService>(DependencyFetchTarget.GlobalInstance).TagEvent(NorlavexService.TrackEvent.AjoutDeuxBonCarte);
                    App.AppContext.NumberAddCoupon++;
                    break;
                case 2:
                    DependencyService.Get<NorlavexService>(DependencyFetchTarget.GlobalInstance).TagEvent(NorlavexService.TrackEvent.AjoutTroisBonCarte);
                    App.AppContext.NumberAddCoupon++;
                    break;
                default:
                    break;
            }

            coupon.IsCouponOnCard = true;
            if (coupon.Type != Coupon.CouponType.BR)
            {
                // Non-BR coupons take their end date from the server response. BR coupons keep the
                // date they already had.
                coupon.ActivationEndDate = response.Data.ValidationEndDate;
            }

            // The coupon change reaches the cache only if this coupon is an element of
            // couponsInfo, because the whole info object is what gets inserted.
            await _couponsCacheSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                await DependencyService.Get<CRCCacheService>(DependencyFetchTarget.GlobalInstance).
                                        InsertAsync(ServiceDescriptor.LISTE_BONS, 0, couponsInfo).ConfigureAwait(false);
            }
            finally
            {
                _couponsCacheSemaphore.Release();
            }

            return true;
        }

        /// <summary>
        /// With fromServer the list is fetched from the server, a server error being thrown.
        /// Otherwise the cached list is read (the last one held in memory if any).
        /// </summary>
        internal static async Task<CouponsInfo> GetCouponData(bool fromServer, CancellationToken cancellationToken)
        {
            // This is the same lock as the cache write in AddCouponIntoCard, so a read never sees
            // a write that is only half done.
            await _couponsCacheSemaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                if (fromServer)
                {
                    return await DependencyService.Get<CRCCacheService>(DependencyFetchTarget.GlobalInstance).
                                           FetchAsync<CouponsInfo>(ServiceDescriptor.LISTE_BONS, cancellationToken, forceUpdate: false, throwsOnServerException: true);
                }
                else
                {
                    return await DependencyService.Get<CRCCacheService>(DependencyFetchTarget.GlobalInstance).
                                                   Get<CouponsInfo>(ServiceDescriptor.LISTE_BONS, cancellationToken, true);
                }
            }
            finally
            {
                _couponsCacheSemaphore.Release();
            }
        }

        internal static async Task AddCouponToMemo(Coupon coupon)
        {
            // The expiry is now plus the whole days left. For example, an end date 3 days and 10
            // hours ahead gives Days = 3, so the expiry is now plus 3 days, with the current time
            // of day.
            var meta = new ExpMemoMetadata("Bon",
                                           Convert.ToInt64(coupon.CouponId),
                                           coupon.EanToShow,
                                           DateTime.Now.AddDays((coupon.ActivationEndDate - DateTime.Now).Days),
                                           App.AppContext.CurrentMagasin.Name);
            if (await ListeMemoManager.Shared.AddAsync(coupon.TitleText, coupon.EanToShow, null, meta))
            {
                // The flag is set on the UI thread, and only when the memo list accepted the
                // entry.
                ThreadHelper.InvokeOnUIThread(() => coupon.AddedToMemo = true);
            }
        }

        /// <summary>
        /// A single permit shared by all callers in the app.
        /// </summary>
        private static SemaphoreSlim _couponsCacheSemaphore = new SemaphoreSlim(1, 1);
    }
}
