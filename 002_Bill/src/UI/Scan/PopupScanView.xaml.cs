using Bill.Data;
using Microcharts;
using Plugin.Media;
using SkiaSharp;
using Xamarin.Forms;
using Bill.Controls.Navigation;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Bill.Helpers;
using Bill.Tools;
using Bill.Controls;

namespace Bill.UI.Scan
{
    public partial class PopupScanView : PageModal
    {
        public PopupScanView() : base(showOfflineModeOnLaunch: false, useAdjustResizeViewInputMode: false)
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            scanView.Repose();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The scanner view is disposed each time the page disappears, so the camera is
            // released when the modal closes or another page covers it; OnAppearing starts it again.
            scanView.Dispose();
        }
    }
}
