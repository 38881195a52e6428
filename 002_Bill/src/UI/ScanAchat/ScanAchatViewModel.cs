/*
 * Runs a screen that hosts a web view and passes barcode scans into it as script calls. The web
 * view's address comes from a service descriptor. The constructor subscribes to web view loading
 * messages, which drive the loading flags while the first load is still in progress. The scan
 * button opens a modal scanner with this object as its listener. The scanner calls GotScanResult,
 * which closes the modal and publishes an ExecuteJS message carrying the encoded code. On leaving,
 * the screen-lock prevention set on first appearance is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Bill.Controls;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Abstract;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using Bill.UI.Scan;
using Bill.Data;
using Bill.Core;
using Bill.UI.Settings;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.ScanAchat
{
    public class ScanAchatViewModel : ViewModelExtended, IScanListener
    {
        private string urlTonav;
        public string UrlToNav
        {
            get => urlTonav;
            set => Set(() => UrlToNav, ref urlTonav, value);
        }


        public CommandAsync ClickOnScanButtonCmd => new(ClickOnScanButtonAsync);

        /// <summary>
        /// Stays true until the web view reports its first load end. While it is true, appearing
        /// again or a reset message shows the loading indicator once more.
        /// </summary>
        private bool _isInitializing;

        public ScanAchatViewModel() : base(StatisticsInfo.Modules.ScanAchat)
        {
            _isInitializing = true;
            MessagingCenter.Subscribe(this, "LoadingEnd", (ScanAchatWebView obj) => LoadingWebviewEnd(obj));
            MessagingCenter.Subscribe(this, "ResetLoadingActivity", (ScanAchatWebView obj) => ResetLoading(obj));
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            DependencyService.Get<ILockScreenManagement>().PreventLockScreen(false);
            Messenger.Default.Unregister(this);
        }

        public override async Task OnAppearingAsync()
        {
            // The URL is requested on every appearance. When offline, a warning is shown. Only the
            // online first-load path reads the cached standby setting, where a missing entry
            // converts to false and leaves screen locking allowed.
            UrlToNav = await ServiceDescriptor.SCAN_ACHAT.GetRequestUrl();
            NoConnectionNoData = !IsNetworkConnected;
            if (!IsNetworkConnected)
            {
                NoConnectionNoData = true;

                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
            else if (_isInitializing)
            {
                var keepScreenOn = Convert.ToBoolean(CacheService.Current.GetStringValueIfExist(SettingsViewModel.AUTOSTANDBY));
                DependencyService.Get<ILockScreenManagement>().PreventLockScreen(keepScreenOn);
                IsLoading = true;
                IsLoaded = false;
            }
        }

        void ResetLoading(ScanAchatWebView obj)
        {
            if (_isInitializing)
            {
                IsLoading = true;
            }
        }

        void LoadingWebviewEnd(ScanAchatWebView obj)
        {
            _isInitializing = false;
            IsLoading = false;
            IsLoaded = true;
        }

        private async Task ClickOnScanButtonAsync()
        {
            var canScan = await ScanView.CanAccessToScan();
            // Passes this view model as the listener so results come back through GotScanResult.
            // It also passes the list of symbologies and whether scan access was granted.
            await NavigationService.PushModal(new PopupScanViewModel(this, new List<string> { "EAN_13", "EAN_8", "UPC_E", "CODE_128" }, true) { Tips = TextResources.Scan_ScanControle_ConseilProduit, CanScan = canScan }, false);

        }

        public void GotScanResult(ScanResult result)
        {
            // Closing the modal and publishing run on the main thread. The barcode value and its
            // add-on are joined before encoding.
            Device.BeginInvokeOnMainThread(() =>
            {
                NavigationService.PopModal();
                MessagingCenter.Send(this, "ExecuteJS", "NotifierScan(" + ToScriptArgument(result.BarcodeValue + result.BarcodeAddon) + ");");              
            });
        }

        private static string ToScriptArgument(string value)
        {
            if (value.All(c => c >= '0' && c <= '9'))
                return value;

            var builder = new StringBuilder("\"");
            foreach (var c in value)
            {
                if (c < 0x20 || c > 0x7e || c == '"' || c == '\\' || c == '\'' || c == '<' || c == '>' || c == '&')
                    builder.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    builder.Append(c);
            }
            return builder.Append('"').ToString();
        }
    }
}
