using System;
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
        /// With OneWayToSource the view itself supplies the action and the bound view model
        /// receives it.
        /// </summary>
        public static readonly BindableProperty AddPaymentMethodResultInterceptedActionProperty =
           BindableProperty.Create(nameof(AddPaymentMethodResultInterceptedAction), typeof(Action<AddPaymentMethodResult>), typeof(WebViewPayment), null, BindingMode.OneWayToSource);

        public Action<AddPaymentMethodResult> AddPaymentMethodResultInterceptedAction
        {
            get => (Action<AddPaymentMethodResult>)GetValue(AddPaymentMethodResultInterceptedActionProperty);
            set => SetValue(AddPaymentMethodResultInterceptedActionProperty, value);
        }
    }
}
