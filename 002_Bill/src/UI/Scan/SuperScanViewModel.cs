/*
 * Handles barcode results for the scan screen, with the view model acting as its own
 * IScanListener. GotScanResult stops analysis and checks the network. A barcode that is a web URL
 * opens in a web pop-up; any other barcode goes to ScanService.Analyze on a background task. The
 * success callback picks what to show from a type string, and the error callback reports a
 * message. IsAnalyzing and IsLoading are the shared state: analysis is turned back on when a
 * pop-up closes or after an error, and loading is cleared where analysis ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bill.Controls;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.InfoProduit;
using Bill.Models.Scan;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using Bill.UI.Divers;
using Bill.UI.InfoProduit;
using Bill.UI.TabControl;
using GalaSoft.MvvmLight.Messaging;
using ZXing;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.Scan
{
    public class SuperScanViewModel : ViewModelExtended, IScanListener
    {
        /// <summary>
        /// Backing field for IsAnalyzing. It is set to false on each result and to true again once
        /// the user may scan again.
        /// </summary>
        private bool _isAnalyzing;
        private bool _manualInputInProgress;
        
        public List<BarcodeFormat> Formats { get; set; }
        public string Tips { get; set; }
        public string CodeBarre { get; set; }
        public bool CanScan { get; set; }
        /// <summary>
        /// Set to this instance in the constructor, so a consumer reading ScanListener reaches
        /// GotScanResult below.
        /// </summary>
        public IScanListener ScanListener { get; set; }

        public SuperScanViewModel() : base(StatisticsInfo.Modules.Scan, NorlavexService.TrackView.None)
        {
            ScanListener = this;
        }

        /// <summary>
        /// Read from the service's activation state on every get, with no change notification
        /// raised for it.
        /// </summary>
        public bool GotInfoProduit
        {
            get { return ServiceDescriptor.INFOS_PRODUITS.IsActivated(); }
        }
        
        public bool ManualInputInProgress
        {
            get => _manualInputInProgress;
            set => Set(() => ManualInputInProgress, ref _manualInputInProgress, value);
        }

        public bool IsAnalyzing
        {
            get => _isAnalyzing;
            set => Set(() => IsAnalyzing, ref _isAnalyzing, value);
        }

        /// <summary>
        /// Resets the state left over from an earlier visit, so scanning restarts with no loading
        /// indicator.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            IsAnalyzing = true;
            IsLoading = false;
        }

        public override void OnNavigationCompleted()
        {
            base.OnNavigationCompleted();
            Logger.WriteLog("Navigate Super Scan");
        }

        public void GotScanResult(ScanResult result)
        {
            // Analysis is turned off before any check; the branches below turn it back on once the
            // user can scan again.
            IsAnalyzing = false;

            // With no network the warning is shown on the main thread, and analysis resumes only
            // once the pop-up is closed.
            if(!IsNetworkConnected) {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Scan_ScanControle_PasConnexion, () => IsAnalyzing = true);
                });
                return;
            }

            if(result != null) {
                // CheckWebUrl takes url by ref, so the pop-up receives whatever value it leaves
                // there.
                var url = UrlHelper.UrlEncode(result.BarcodeValue);

                // Redirection si c'est un url
                var isUrl = UrlHelper.CheckWebUrl(ref url);
                if(isUrl) {
                    // The return skips IsLoading, and closing the web pop-up resumes analysis.
                    Task.Factory.StartNew(() =>
                    {
                        NavigationService.PushModal(new PopUpWebViewModel(url, string.Empty, StatisticsInfo.Modules.SEARCHBAR_OUVERTURE_URL, true, () => IsAnalyzing = true), true, false);
                    }); return;
                }

                IsLoading = true;
                
                // StartNew with an async lambda returns a Task whose outer part ends at the first
                // await, so GotScanResult returns before Analyze completes.
                Task.Factory.StartNew(async () =>
                {
                    var scanService = DependencyService.Get<ScanService>();
                    await scanService.Analyze(result.BarcodeValue, result.BarcodeFormat, result.BarcodeAddon, InfoProduitTagOrigin.Scan,
                        (type, data) =>
                        {
                            // The exact type string decides the branch. Here an information pop-up
                            // is shown, and closing it replaces the tab content with Tabs.Accueil.
                            if(type == "OUVERTURE_IXNELIA:") {
                                MessageHelper.DisplayInformation("Succès !", "Mode privé activé avec succès.", () =>
                                {
                                    NavigationService.ReplaceViewFromTabControl(Tabs.Accueil, false);
                                });
                                return;
                            }
                            if(type == "INFOS_PRODUIT") {
                                // The cast uses "as", so data of another type is handled like a
                                // missing product.
                                var response = data as InfoProduitDetails;
                                if(response == null) {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Scan_ScanControle_ErreurProduit);
                                        IsLoading = false;
                                        IsAnalyzing = true;
                                    });
                                    return;
                                }
                                // Builds the product screen with a scan button and passes the
                                // origin and the EAN from the response as parameters.
                                var vm = new InfoProduitViewModel
                                {
                                    HasScanButton = true,
                                };
                                vm.AddParameter("ecranorigine", InfoProduitTagOrigin.Scan.ToString());
                                vm.AddParameter("ean", response.Ean);
                                NavigationService.PushViewFromTabControl(vm);
                            }
                            else {
                                // Any other type reads data as ScanDataResponse. A null response
                                // or Value yields a null message text.
                                var response = data as ScanDataResponse;
                                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, response?.Value?.ToString());
                                IsLoading = false;
                                IsAnalyzing = true;
                            }
                        },
                        (errorMessage) =>
                        {
                            // Loading is cleared at once, but analysis resumes only when the error
                            // pop-up is closed, and then on the main thread.
                            IsLoading = false;
                            MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, errorMessage, () => Device.BeginInvokeOnMainThread(() => IsAnalyzing = true));
                        },
                        ViewModelCancellationToken);
                });
            }
        }
    }
}
