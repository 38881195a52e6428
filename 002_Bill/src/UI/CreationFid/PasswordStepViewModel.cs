/*
 * Collects a four-character secret code typed twice during card creation and submits it. The
 * validate command is enabled only when both entries match, and each input setter refreshes that
 * state. When run, the code is copied into the shared payload. The payload is posted to a
 * verification endpoint and then, only if that succeeds, to a card-creation endpoint. The returned
 * string is passed to the confirmation screen, and the loading flag is cleared on every exit path.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Forms;
using Module = Bill.Services.Statistics.StatisticsInfo.Modules;

namespace Bill.UI.CreationFid
{
    public class PasswordStepViewModel : ViewModelExtended
    {
        /// <summary>
        /// Must be assigned before validation runs, because ValidateCreation writes to it without a
        /// null check.
        /// </summary>
        public CreationCardPayload CreationCardPayload;
        
        private string _firstPasswordInput = string.Empty;
        public string FirstPasswordInput
        {
            get => _firstPasswordInput;
            set
            {
                // The command's enabled state is re-queried only when Set reports a change.
                if (Set (() => FirstPasswordInput, ref _firstPasswordInput, value)) ValidateCreationCommand.ChangeCanExecute();
            }
        }
        
        private string _confirmPasswordInput = string.Empty;
        public string ConfirmPasswordInput
        {
            get => _confirmPasswordInput;
            set
            {
                if (Set (() => ConfirmPasswordInput, ref _confirmPasswordInput, value)) ValidateCreationCommand.ChangeCanExecute();
            }
        }
        
        /// <summary>
        /// Each access builds a new Command instance.
        /// </summary>
        public Command ChangePasswordModeCommand => new Command (ChangePasswordMode);
        public CommandAsync GoBackCommand => new CommandAsync (GoBackAsync);
        public event EventHandler AskPasswordModeChanged;
        public CommandAsync ValidateCreationCommand { get; set; } 

        public PasswordStepViewModel () : base(Module.CreationFid, TrackView.None)
        {
            // Built once here, so the input setters refresh the same instance that the view binds
            // to.
            ValidateCreationCommand = new CommandAsync (ValidateCreation, CanValidateCreation);
        }

        private bool CanValidateCreation ()
        {
            // Length counts characters, not digits: "1234" and "1234" enable the command, while
            // "1234" and "1235", or "123" and "123", do not.
            return FirstPasswordInput.Length == 4 && ConfirmPasswordInput.Length == 4 && FirstPasswordInput == ConfirmPasswordInput;
        }
        
        private async Task ValidateCreation ()
        {
            try
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true, false);

                CreationCardPayload.SecretCode = ConfirmPasswordInput;

                var securityResponse = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.MON_COMPTE_VERIFICATION_CODE, CreationCardPayload);
                // A null response ends silently without a message, and finally still clears
                // IsLoading.
                if (securityResponse == null)
                    return;
                if (securityResponse.HasError())
                {
                    MessageHelper.DisplayInformation(TextResources.CreationFid_Confirmation_Attention, TextResources.CreationFid_Confirmation_Securite);
                    return;
                }
                
                // Reached only after verification passed, and sends the same payload, SecretCode
                // included.
                var cardCreationResponse = await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.MON_COMPTE_CREATION_CARTE, CreationCardPayload);
                if (cardCreationResponse == null)
                    return;
                if (cardCreationResponse.HasError())
                {
                    MessageHelper.DisplayInformation(TextResources.CreationFid_Erreur_Titre, TextResources.CreationFid_Erreur_Description);
                    return;
                }
                
                await NavigationService.Push(new ConfirmationCreationViewModel { FidNumber = cardCreationResponse.Data });
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
            }
        }
        
        private Task GoBackAsync ()
        {
            return NavigationService.PopBackInNavigationPage();
        }
        private void ChangePasswordMode (object obj)
        {
            // Only notifies subscribers; no mode state is kept here.
            AskPasswordModeChanged?.Invoke (this, EventArgs.Empty);
        }
    }
}
