/*
 * Settings screen view model for a mobile payment wallet. Its commands open the user-info,
 * password and terms screens, or delete the wallet. Load starts on a background thread at
 * construction and only posts a no-internet warning. Deletion asks for confirmation, then runs the
 * removal through the network check. IsLoading is raised on the UI thread around the service call.
 * On success the modal is closed and a cached notification value is cleared.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Services;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.PaiementMobile.CreateWallet;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.Settings
{
    public class HomeWalletSettingsViewModel : PaymentViewModelBase
    {
        /// <summary>
        /// These properties are expression-bodied, so each read builds a new Command instance.
        /// </summary>
        public Command GoToUserInfoCommand => new Command(GoToUserInfo);
        public Command GoToPasswordCommand => new Command(GoToPassword);
        public Command DeleteWalletCommand => new CommandAsync(DeleteWallet);
        public CommandAsync GoToCGUCommand => new CommandAsync(GotoCgu);

        public HomeWalletSettingsViewModel()
        {
            // Load is not awaited, so the warning can be sent from a thread-pool thread after the
            // constructor returns.
            Task.Run(Load);
        }

        public async Task Load()
        {
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet,
                    DisplayStatusMessage.Severity.Warning));
                return;
            }
        }

        private void GoToUserInfo()
        {
            var viewModel = new WalletUserInfosViewModel();
            // Passing false tells the pushed screen it was opened from settings, not from the
            // wallet-creation flow.
            viewModel.AddParameter("FromCreationWalletKey", false.ToString());
            NavigationService.Push(viewModel);
        }

        private void GoToPassword()
        {
            var viewModel = new PasswordWalletViewModel();
            viewModel.AddParameter("FromCreationWalletKey", false.ToString());
            NavigationService.Push(viewModel);
        }

        private async Task DeleteWallet()
        {
            var response = await Application.Current.MainPage.DisplayAlert(
                                                    TextResources.PaiementMobile_Parametre_TitreSuppression,
                                                    TextResources.PaiementMobile_Parametre_DescriptionSuppression,
                                                    TextResources.Commun_PopUp_OK,TextResources.Commun_PopUp_Annuler);
            // DisplayAlert returns true for the OK button and false for Annuler.
            if (response)
            {
                CallActionIfNetworkAsync(async () =>
                {
                    // The lambda may resume off the UI thread after an await, so IsLoading is set
                    // through the UI thread.
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
                    if (await _paiementMobileService.RemoveWallet())
                    {
                        NavigationService.PopModal(false, true);
                        // The key is "AcceptNotification" plus the enum name, e.g.
                        // "AcceptNotificationPaiementMobile".
                        CacheService.Current.DeleteValueString("AcceptNotification" + NotificationRegisterOrigin.PaiementMobile.ToString());
                    }
                    // This reset runs whether or not the removal succeeded.
                    ThreadHelper.InvokeOnUIThread(()=> IsLoading = false);
                });
            }
        }

        private Task GotoCgu()
        {
            return NavigationService.Push<CGUConsultationViewModel>();
        }
    }
}
