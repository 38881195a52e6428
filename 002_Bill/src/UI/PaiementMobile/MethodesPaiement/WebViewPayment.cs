using System;
using System.Web;
using Bill.Services.PaiementMobile;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.MethodesPaiement
{
    /// <summary>
    /// WebView used to add a card; it exposes a callback that receives the add result.
    /// </summary>
    public class WebViewPayment : WebView
    {
        /// <summary>
        /// The bound view model supplies the action; the view calls it with the result.
        /// </summary>
        public static readonly BindableProperty AddPaymentMethodResultInterceptedActionProperty =
           BindableProperty.Create(nameof(AddPaymentMethodResultInterceptedAction), typeof(Action<AddPaymentMethodResult>), typeof(WebViewPayment), null, BindingMode.OneWay);

        public Action<AddPaymentMethodResult> AddPaymentMethodResultInterceptedAction
        {
            get => (Action<AddPaymentMethodResult>)GetValue(AddPaymentMethodResultInterceptedActionProperty);
            set => SetValue(AddPaymentMethodResultInterceptedActionProperty, value);
        }

        /// <summary>
        /// The card page ends on an address carrying state and token: that load is stopped and
        /// its result handed to the action.
        /// </summary>
        public WebViewPayment()
        {
            Navigating += (sender, e) =>
            {
                if (!Uri.TryCreate(e.Url, UriKind.Absolute, out var url))
                    return;
                var query = HttpUtility.ParseQueryString(url.Query);
                if (query["state"] == null || query["token"] == null)
                    return;
                e.Cancel = true;
                AddPaymentMethodResultInterceptedAction?.Invoke(new AddPaymentMethodResult(query["state"], query["token"]));
            };
        }
    }
}
