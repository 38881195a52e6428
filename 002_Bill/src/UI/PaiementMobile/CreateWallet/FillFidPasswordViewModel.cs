/*
 * Drives the wallet-creation step where the user enters a fidelity card password and can show or
 * hide it. The password setter re-evaluates the completion command, which is enabled only once the
 * entry has exactly PASSWORD_LENGTH characters. Running that command posts the card number from
 * App.AppContext and the password to the card-verification service. On success it stores the
 * returned token through _paiementMobileService and pushes PhoneNumberStepViewModel. On failure it
 * shows an error and sends NeedFocusOnElementMsg.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte.FidelityCardRegistration;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public class FillFidPasswordViewModel : CreateWalletViewModelBase
    {
        private const int PASSWORD_LENGTH = 4;
        
        private bool isPasswordVisible;
        public bool IsPasswordVisible
        {
            get => isPasswordVisible;
            private set => Set(ref isPasswordVisible, value);
        }
        
        private string _fidelityCardPassword;
        public string FidelityCardPassword
        {
            get => _fidelityCardPassword;
            set
            {
                Set(ref _fidelityCardPassword, value);
                // Re-checks CanExecuteGoToNextStep on every change, so the command is enabled the
                // moment the fourth character is typed. This needs the command to have been
                // created in the constructor first.
                FidelityCardPasswordCompletedCmd.ChangeCanExecute();
            }
        }

        private string _imageName;
        public string ImageName
        {
            get => _imageName;
            private set => Set(ref _imageName, value);
        }

        public Command FidelityCardPasswordCompletedCmd { get; set; }
        
        private bool CanExecuteGoToNextStep()
        {
            // A null password gives a null Length, which never equals 4, so the command stays
            // disabled. A 5-character entry is also rejected.
            if (FidelityCardPassword?.Length == PASSWORD_LENGTH)
            {
                return true;
            }

            return false;
        }
        
        #region Action

        /// <summary>
        /// The property is expression-bodied, so each read returns a new Command instance.
        /// </summary>
        public Command PasswordVisibilityCmd => new Command(ChangePasswordVisibility);

        private void ChangePasswordVisibility()
        {
            if (IsPasswordVisible)
            {
                // The icon is chosen from the state before the flip below. For example, going from
                // hidden to visible sets "icone_oeuil_ouvert".
                ImageName = "icone_oeuil_ferme";
            }
            else
            {
                ImageName = "icone_oeuil_ouvert";
            }
            IsPasswordVisible = !IsPasswordVisible;
        }

        #endregion

        public FillFidPasswordViewModel()
        {
            ImageName = "icone_oeuil_ferme";
            // CanExecuteGoToNextStep gates this command. Because the password setter calls
            // ChangeCanExecute on it, it must exist before any password is set.
            FidelityCardPasswordCompletedCmd = new CommandAsync(FidelityCardPasswordEnter, CanExecuteGoToNextStep);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Only sets a flag and shows a warning. Navigation onto the page is not blocked.
            if (!IsNetworkConnected)
            {
                NoConnectionNoData = true;
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
            else
            {
                NoConnectionNoData = false;
            }
        }

        private async Task FidelityCardPasswordEnter()
        {
            try
            {
                IsLoading = true;

                var registrationPayload = new FidelityCardRegistrationBuilder(App.AppContext.FidelityCardNumber, FidelityCardPassword);
                FidelityPasswordVerificationPayload payload = registrationPayload.CreatePaiementMobileRegistrationPayload();
                // CreateHash runs after the payload is built and before the post. The builder's
                // CreateHashAction is handed to Post together with the payload.
                registrationPayload.CreateHash();
                var result = await DependencyService.Get<HttpService>().Post<GenericResponse<FidelityPasswordVerificationResponse>>(ServiceDescriptor.PAIEMENT_MOBILE_VERIFIER_CARTE, payload, registrationPayload.CreateHashAction);

                if (result.HasError())
                {
                    MessageHelper.DisplayError(TextResources.Compte_LoginCarte_ErreurTitre, result.ErrorMsg,
                        () => { Messenger.Default.Send(new NeedFocusOnElementMsg()); });

                    // Returning here still runs the finally block, so the loading state is cleared
                    // on errors.
                    return;
                }
                
                _paiementMobileService.SetRefreshToken(result.Data.PaimentMobileToken);
                await NavigationService.Push(new PhoneNumberStepViewModel(), NavigationService.NavigationOptions.Default);
            }
            catch (NoConnectionException)
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_Bandeau_PasInternet,null);
                Messenger.Default.Send(new NeedFocusOnElementMsg());
            }
            finally
            {
                IsLoading = false;
                IsLoaded = true;
            }
        }
    }
}
