/*
 * Drives a modal page that shows a card-entry web URL and waits for an AddPaymentMethodResult
 * handed in through AddPaymentMethodResultInterceptedAction. The result is submitted to the
 * payment service off the UI thread, then the modal is popped whether submission succeeded or
 * failed; cancelling pops it without submitting.
 */
using System;
using Bill.Services;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.MethodesPaiement
{
    public class AddPaymentCardViewModel : PaymentViewModelBase
    {
        private string _webViewUrl;

        /// <summary>
        /// Exposes the private handler as a delegate that the holder of this view model can call
        /// with the intercepted result.
        /// </summary>
        public Action<AddPaymentMethodResult> AddPaymentMethodResultInterceptedAction => OnAddPaymentMethodResultIntercepted;

        public Command CancelAddingCommand => new Command(CancelAdding);

        public string WebViewUrl
        {
            get { return _webViewUrl; }
            set { Set(ref _webViewUrl, value); }
        }

        public AddPaymentCardViewModel(string webViewUrl)
        {
            WebViewUrl = webViewUrl;
        }


        public override void OnAppearing()
        {
            if (!IsNetworkConnected)
            {
                // Only a warning is sent; the page stays open.
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
        }

        private void OnAddPaymentMethodResultIntercepted(AddPaymentMethodResult addPaymentCardResult)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                // This runs on a pool thread, so IsLoading changes are marshalled to the UI
                // thread.
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true);

                try
                {
                    await _paiementMobileService.AddPaymentMethodToken(addPaymentCardResult);
                }
                catch (Exception ex)
                {
                    // Failures are reported, not rethrown, so the finally block still closes the
                    // modal.
                    TrackErrorService.SendPaiementMobileError(new PaiementMobileServiceException("Paiement Mobile Erreur AddPaymentMethodToken", ex));
                }
                finally
                {
                    NavigationService.PopModal();
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                }
            });
        }

        private void CancelAdding()
        {
            NavigationService.PopModal();
        }
    }
}
