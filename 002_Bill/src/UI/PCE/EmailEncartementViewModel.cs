/*
 * Backs an email entry modal. The register command stays disabled until the inherited email check
 * reports a valid address. Once enabled, it sends the email and opt-in choices to
 * OnEmailValidated. Success closes the page, and a rejection sets the email flags shown to the
 * user. Closing asks for confirmation first.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Core;
using Bill.Tools.Framework;
using Bill.Helpers;
using Bill.Models.Services;
using Bill.Models.PCE;
using Bill.Data;
using Bill.Services;

namespace Bill.UI.PCE
{
    public class EmailEncartementViewModel : EmailInputViewModelBase
    {
        public CommandAsync RegisterUserCommand { get; private set; }

        public Command CloseModalCommand => new Command(CloseModal);

        /// <summary>
        /// Write-only: copies the opt-in flags and phone number from an Optins object; a null value
        /// is ignored and the current values are kept.
        /// </summary>
        public Optins OptinPreferences
        {
            set
            {
                if (value != null)
                {
                    OptinSms = value.OptinSms;
                    OptinMail = value.OptinMail;
                    OptinCom = value.OptinCom;
                    PhoneNumber = value.PhoneNumber;
                }
            }
        }

        public EmailEncartementViewModel()
        {
            RegisterUserCommand = new CommandAsync(RegisterUserAsync, () => IsEMailValid);
            // Each email change re-runs the command's can-execute check on IsEMailValid.
            EmailChanged += OnEmailChanged;
        }

        private void OnEmailChanged(object sender, EventArgs e)
        {
            RegisterUserCommand.ChangeCanExecute();
        }

        private async Task RegisterUserAsync()
        {
            try
            {
                IsLoading = true;
                await OnEmailValidated(new EmailValidationContext()
                {
                    Email = Email,
                    OptinSms = OptinSms,
                    OptinMail = OptinMail,
                    OptinCom = OptinCom,
                    OnSuccess = () =>
                    {
                        NavigationService.PopBackInNavigationPage().FireAndForget();
                    },
                    OnEmailInvalid = (code) =>
                    {
                        // Code 51 marks the address invalid and clears the not-exist flag; any
                        // other code keeps the address valid and sets IsEmailNotExist.
                        if (code == 51)
                        {
                            IsEmailValid = false;
                            IsEmailNotExist = false;
                        }
                        else
                        {
                            IsEmailNotExist = true;
                            IsEmailValid = true;
                        }
                    }
                });
            }
            finally
            {
                // IsLoading is reset on the UI thread inside finally, so it is cleared even when
                // validation throws.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                });
            }
        }

        private void CloseModal()
        {
            // The page is popped only when the confirmation callback reports false; a true
            // response keeps the modal open.
            MessageHelper.DisplayConfirmation(string.Empty, TextResources.PCE_IdentificationSaisieMail_Fermeture, (response) =>
            {
                if (!response)
                {
                    NavigationService.PopBackInNavigationPage().FireAndForget();
                }
            },
            TextResources.PCE_IncitationSaisieMail_Saisir,
            TextResources.PCE_IncitationSaisieMail_Quitter);
        }
    }
}
