using System;
using Xamarin.Forms;

namespace Bill.Controls
{
    /// <summary>
    /// A web view that tells when its content's height may have changed: after each page load it
    /// raises ContentHeightChanged with 0 (height unknown, to be measured in the page).
    /// </summary>
    public class WebViewExtended : WebView
    {
        public event EventHandler<int> ContentHeightChanged;

        public WebViewExtended()
        {
            Navigated += (sender, e) =>
            {
                if (e.Result == WebNavigationResult.Success)
                    ContentHeightChanged?.Invoke(this, 0);
            };
        }
    }
}
