/*
 * Checks a barcode scanned for one coupon and shows a success or error popup. The listener is
 * built with the coupon, and GotScanResult handles only the first result. It closes the modal and
 * then picks a check: a local match against the coupon's EAN list, a server check when the coupon
 * allows it, or plain success otherwise. Every path ends in DisplayScanResult.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Coupons;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.UI.Home;
using Bill.UI.Scan;
using GalaSoft.MvvmLight.Helpers;
using PCLStorage;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons
{
    public partial class CouponDetailsView : PageModal
    {
    }

    public class CouponOnCardScanListener : IScanListener
    {
        /// <summary>
        /// Set to null after the first result, so any later results are ignored.
        /// </summary>
        private Coupon _scanningCoupon;

        public CouponOnCardScanListener(Coupon scanningCoupon)
        {
            _scanningCoupon = scanningCoupon;
        }

        public void GotScanResult(ScanResult result)
        {
            if (_scanningCoupon == null)
            {
                return;
            }
            // Copied to a local before clearing, so the rest of the method still has the coupon.
            var coupon = _scanningCoupon;
            _scanningCoupon = null;

            DependencyService.Get<NavigationService>().PopModal(false, true);

            var scannedEntry = result.BarcodeValue;
            if (coupon.EANs.Any())
            {
                // Left-pads to 13 characters so short codes can match stored EANs, e.g. "12345"
                // becomes "0000000012345"; longer values stay unchanged.
                while (scannedEntry.Length < 13)
                {
                    scannedEntry = "0" + scannedEntry;
                }

                DisplayScanResult(coupon.EANs.Any(ean => ean == scannedEntry));
                return;
            }

            if (coupon.CanCheckCoupon)
            {
                // Runs the request off the calling thread.
                Task.Factory.StartNew(async () =>
                {
                    var post = new CouponCheckPayload()
                    {
                        Id = coupon.CouponId,
                        ProductCode = scannedEntry,
                        Type = result.BarcodeFormat
                    };
                    var response = await DependencyService.Get<HttpService>().Post<GenericResponse<CouponCheckResponse>>(ServiceDescriptor.VERIFIER_BON, post);
                    // A null response or missing Data counts as failure.
                    DisplayScanResult(response?.Data != null && response.Data.IsValid);
                });
                return;
            }
            // Coupons with no EANs and no server check accept any barcode.
            DisplayScanResult(true);
        }

        private void DisplayScanResult(bool isSuccess)
        {
            if (isSuccess)
            {
                MessageHelper.DisplayInformation(TextResources.Coupon_Scan_TitrePopUp, TextResources.Coupon_Scan_DescriptionPopUp);
                return;
            }
            MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Coupon_Scan_ErreurPopUp);
        }
    }
}
