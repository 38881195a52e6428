using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.ScanAchat
{
    /// <summary>
    /// The scan-and-buy page of the store's site, with a button to scan a product: the page is
    /// told of each code scanned (ExecuteJS), and its view model of each page load (LoadingEnd,
    /// ResetLoadingActivity).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanAchatWebView : PageModal
    {
        public ScanAchatWebView() : base(false, false)
        {
            InitializeComponent();
            MessagingCenter.Subscribe<ScanAchatViewModel, string>(this, "ExecuteJS", (sender, script) =>
                Device.BeginInvokeOnMainThread(async () => await webview.EvaluateJavaScriptAsync(script)));
        }

        void Handle_Navigating(object sender, WebNavigatingEventArgs e)
        {
            MessagingCenter.Send(this, "ResetLoadingActivity");
        }

        void Handle_Navigated(object sender, WebNavigatedEventArgs e)
        {
            MessagingCenter.Send(this, "LoadingEnd");
        }

        public override void Dispose()
        {
            MessagingCenter.Unsubscribe<ScanAchatViewModel, string>(this, "ExecuteJS");
            base.Dispose();
        }
    }
}
