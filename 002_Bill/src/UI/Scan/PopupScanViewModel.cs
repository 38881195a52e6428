/*
 * Drives a barcode scan popup. The constructor turns optional format names into the ZXing formats
 * to look for, falling back to all one-dimensional formats, and keeps the caller's listener. Each
 * result reaches GotScanResult, which forwards it to that listener. When a connection is required
 * but missing, it instead sends a warning status message and shows an error dialog, and closing
 * that dialog sets IsAnalyzing back to true. The close command pops the modal.
 */
using System;
using System.Collections.Generic;
using Bill.Data;
using Xamarin.Forms;
using ZXing;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Helpers;
using Bill.Tools.Messages;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;

namespace Bill.UI.Scan
{
    public class PopupScanViewModel : ViewModelExtended, IScanListener
    {
        public Command CloseBtnCmd { get; set; }
        public List<BarcodeFormat> Formats { get; set; }
        public string Tips { get; set; }
        public bool SaisieManuelle { get; set; }
        public bool CanScan { get; set; }
        public string CodeBarre { get; set; }
        public IScanListener CallerScanListener { get; set; }
        private bool _isAnalyzing;
        public bool ManualInputInProgress
        {
            get => _manualInputInProgress;
            set => Set(nameof(ManualInputInProgress), ref _manualInputInProgress, value);
        }
        private bool _needInternet;
        private bool _manualInputInProgress;
        public bool IsAnalyzing { get => _isAnalyzing; set => Set(nameof(IsAnalyzing), ref _isAnalyzing, value); }

        /// <summary>
        /// Each lookingFor entry must match a BarcodeFormat member name, since Enum.Parse here is
        /// case-sensitive and throws on an unknown name: "QR_CODE" parses, "qr_code" throws.
        /// Repeated names are kept as repeated entries.
        /// </summary>
        public PopupScanViewModel(IScanListener callerListener, List<string> lookingFor = null, bool isSaisieVisible = true, bool needInternet = true) : base(StatisticsInfo.Modules.None, TrackView.None)
        {
            SaisieManuelle = isSaisieVisible;
            _needInternet = needInternet;
            if (lookingFor == null)
                Formats = new List<BarcodeFormat> { BarcodeFormat.All_1D };
            else
            {
                var l = new List<BarcodeFormat>();
                foreach (var lk in lookingFor)
                    l.Add((BarcodeFormat)Enum.Parse(typeof(BarcodeFormat), lk));
                Formats = l;
            }

            CloseBtnCmd = new Command(HandleCloseClick);
            // A null callerListener leaves CallerScanListener unset, so it must be assigned
            // through the property before a result arrives.
            if (callerListener != null)
                CallerScanListener = callerListener;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            IsAnalyzing = true; // Setup this to avoid that the preview is black while we are just moving between screens
        }
        void HandleCloseClick(object obj) => NavigationService.PopModal();

        public void GotScanResult(ScanResult result)
        {
            // With needInternet false, results are forwarded even when offline.
            if (_needInternet && !IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));

                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups,
                        TextResources.Scan_ScanControle_PasConnexion,
                        () => IsAnalyzing = true);

                return;
            }

            // The result is passed on unchanged.
            CallerScanListener.GotScanResult(result);
        }
    }
}
