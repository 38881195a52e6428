/*
 * Sends scanned barcodes to the SCAN endpoint and passes the result to caller-supplied callbacks.
 * It remembers the last product-info result so that a repeated code is answered from memory.
 * Analyze checks that one-entry memory and otherwise calls CallScanApi. CallScanApi tags the scan
 * event, posts the payload and dispatches by result type: product info is converted from JSON and
 * stored, other types are passed on as the raw response data, and failures go to the error
 * callback.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Bill.Core;
using Bill.Data;
using Bill.Models.InfoProduit;
using Bill.Models.Scan;
using Bill.Services.Http;
using Bill.Tools.Framework;
using Xamarin.Forms;
using System.Threading;
using System.Threading.Tasks;
using Bill.Models.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.ScanService))]

namespace Bill.Services
{
    public class ScanService
    {
        const string InfoProductResultKey = "INFOS_PRODUIT";

        /// <summary>
        /// One-entry memory of the last code that returned product info. It starts as a default
        /// pair whose key and value are null, not as null itself.
        /// </summary>
        private KeyValuePair<string, InfoProduitDetails>? _lastInfoProduit = new KeyValuePair<string, InfoProduitDetails>();

        internal async Task Analyze(
            string code,
            string barCodeFormat,
            string addon,
            InfoProduitTagOrigin infoProduitTagOrigin,
            Action<string, object> onResultAction,
            Action<string> onErrorAction,
            CancellationToken? viewModelCancellationToken = default )
        {
            //List of last info produit to not call twice on multi faced code ABCDEFGH-IJK-KLMN (example: liste des infoProduits with invalid prix part 1 )
            if (this._lastInfoProduit != null && this._lastInfoProduit.Value.Key == code)
            {
                // Same code as the last product-info hit: the stored details are returned under
                // the INFOS_PRODUIT key, with no request, scan tag or cancellation check.
                onResultAction.Invoke(InfoProductResultKey, this._lastInfoProduit.Value.Value);
            }
            else
            {
                await CallScanApi(
                    code,
                    barCodeFormat,
                    addon,
                    infoProduitTagOrigin,
                    onResultAction,
                    onErrorAction,
                    viewModelCancellationToken);
            }
        }

        async Task CallScanApi(
            string code,
            string barCodeFormat,
            string addon,
            InfoProduitTagOrigin infoProduitTagOrigin,
            Action<string, object> onResultAction,
            Action<string> onErrorAction,
            CancellationToken? viewModelCancellationToken = default )
        {
            //Norlavex Track
            DependencyService.Get<NorlavexService>().TagEvent(NorlavexService.TrackEvent.ScanProduit);
            //Norlavex Track

            var payload = new ScanPayload
            {
                Code = code,
                Type = barCodeFormat,
                Addon = addon,
                Origin = infoProduitTagOrigin
            };

            var response = await DependencyService.Get<HttpService>().Post<GenericResponseWithCRC<ScanDataResponse>>(ServiceDescriptor.SCAN, payload, null, false, false, viewModelCancellationToken);

            // If the caller's token was cancelled while the request ran, neither callback is
            // invoked.
            if (viewModelCancellationToken?.IsCancellationRequested == true)
            {
                return;
            }

            if (response?.Data != null && response.IsSuccessfull())
            {
                if (response.Data.Type == InfoProductResultKey)
                {
                    // The value is expected as a JObject. If it is anything else, infos is null,
                    // nothing is cached, and the result callback still receives null.
                    var infos = (response.Data.Value as JObject)?.ToObject<InfoProduitDetails>();
                    if (infos != null)
                    {
                        this._lastInfoProduit = new KeyValuePair<string, InfoProduitDetails>(code, infos);
                    }

                    onResultAction.Invoke(response.Data.Type, infos);
                }
                else
                {
                    // Other result types pass the whole response data object, not just its Value.
                    onResultAction.Invoke(response.Data.Type, response.Data);
                }
            }
            else
            {
                // Falls back to the generic unexpected-error text when there is no response or it
                // carries no message. onErrorAction may be null, in which case the error is
                // dropped.
                var errorMsg = response == null || string.IsNullOrEmpty(response.ErrorMsg) ? TextResources.Commun_ErreurInattendue_Description : response?.ErrorMsg;

                onErrorAction?.Invoke(errorMsg);
            }
        }
    }
}
