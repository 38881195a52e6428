/*
 * Serves as the base for the mobile payment view models. Each instance takes PaiementMobileService
 * from DependencyService and, in its constructor, installs the handler that opens the PIN modal
 * when the service needs a PIN. Logging is disabled while these pages are shown and re-enabled
 * when they disappear. The static PreventCallOnAppearing flag is shared by every subclass and lets
 * one screen suppress the base OnAppearing for the others.
 */
using Bill.Core;
using Bill.Extensions;
using static Bill.Services.NorlavexService;
using Bill.Services.PaiementMobile;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile
{
    public abstract class PaymentViewModelBase : ViewModelExtended
    {
        protected static bool PreventCallOnAppearing;
        protected PaiementMobileService _paiementMobileService = DependencyService.Get<PaiementMobileService>();

        protected PaymentViewModelBase() : base(StatisticsInfo.Modules.PaiementMobile, TrackView.None)
        {
            // Assigning this handler replaces any handler set earlier on the same service object.
            // The PIN modal's OnPinResponse is pointed back at the service's OnPinResponse.
            _paiementMobileService.OnPinRequired = () =>
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    NavigationService.PushModal(new SecurityPasswordWalletViewModel
                    {
                        OnPinResponse = _paiementMobileService.OnPinResponse
                    }, true, false).FireAndForget();
                });
            };
        }

        public override void OnAppearing()
        {
            Logger.IsLoggingDisabled = true;
            // Logging is disabled even when the base OnAppearing is skipped.
            if (!PreventCallOnAppearing)
            {
                base.OnAppearing();
            }
        }

        private bool CheckConnection()
        {
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(Data.TextResources.Commun_Bandeau_PasInternet,
                    DisplayStatusMessage.Severity.Warning));
                return false;
            }
            return true;
        }

        public void CallActionIfNetworkAsync(System.Func<System.Threading.Tasks.Task> actionToExecute)
        {
            if (!CheckConnection())
            {
                return;
            }

            // The action is started without being awaited, and only when CheckConnection passes;
            // otherwise the offline warning is shown instead.
            actionToExecute.Invoke();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            Logger.IsLoggingDisabled = false;
            base.OnDisappearing(mustPersist);
        }
    }
}
