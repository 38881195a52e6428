/*
 * Drives the modal where the user confirms an email and opt-in choices. On the first successful
 * appearance it fills the fields from cached account data. SetUserEmailCommand stays disabled
 * until the local email check passes and is re-evaluated on each EmailChanged. Submitting posts
 * the email and opt-ins, then closes the modal on success or sets the error flags from the
 * response code. Closing through CloseModal asks for confirmation. On a false answer it either
 * removes the card and clears services (Blocked) or posts a denial, without awaiting either.
 */
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using static Bill.Models.Home.PCEStatusInformations;
using Bill.Models.PCE;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PCE
{
    public class EmailMandatoryViewModel : EmailInputViewModelBase
    {
        /// <summary>
        /// Set by EmailIncitationPopinViewModel before the push; it selects the branch in
        /// SignOutOrSendSignal.
        /// </summary>
        public PCEStatus CurrentStatus { get; set; }
        public CommandAsync SetUserEmailCommand { get; private set; }

        public Command CloseModalCommand => new Command(CloseModal);

        bool _isInitialized;

        public EmailMandatoryViewModel()
        {
            SetUserEmailCommand = new CommandAsync(SetUserEmailAsync, () => IsEMailValid);
            EmailChanged += OnEmailChanged;
        }

        void OnEmailChanged(object sender, System.EventArgs e)
        {
            SetUserEmailCommand.ChangeCanExecute();
        }

        public override async Task OnAppearingAsync()
        {
            // _isInitialized is set only after a non-null fetch, so a null result leaves it false
            // and the fetch runs again on the next appearance. After a successful load, later
            // appearances keep the user's edits.
            if (_isInitialized)
                return;

            var personalData = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken);
            if (personalData == null)
                return;

            // Assigning Email raises EmailChanged, which refreshes SetUserEmailCommand's enabled
            // state.
            Email = personalData.Email;
            PhoneNumber = personalData.PhoneNumberCellular;
            
            OptinCom = personalData.OptinCom;
            OptinMail = personalData.OptinMail;
            OptinSms = personalData.OptinSms;

            _isInitialized = true;
        }
        
        async Task SetUserEmailAsync()
		{
			try
			{
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
				
				// Set Optin
				var payloadOptin = new SetOptinPayload
				{
					OptinSms = OptinSms,
					OptinCom = OptinCom,
					OptinMail = OptinMail,
                    Email = Email
				};

				var responseOptin = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.PCE_SET_OPTIN, payloadOptin);

				if (responseOptin.IsSuccessfull())
                {
                    Messenger.Default.Send(new Tools.Messages.Msg.CurrentAccountUpdatedMsg());
                    NavigationService.PopModal();
                }
                else
                {
                    // Each code sets both flags, so an error left by an earlier attempt is
                    // cleared. For example, code 51 gives IsEmailValid false and IsEmailNotExist
                    // false.
                    if (responseOptin.Code == 50)
                    {
                        IsEmailNotExist = true;
                        IsEmailValid = true;
                    }
                    else if (responseOptin.Code == 51)
                    {
                        IsEmailValid = false;
                        IsEmailNotExist = false;
                    }
                    else
                    {
                        IsEmailValid = true;
                        IsEmailNotExist = false;
                    }
                }
            }
			finally
			{
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
			}
		}

		void CloseModal()
		{
            MessageHelper.DisplayConfirmation(
				string.Empty,
				Data.TextResources.PCE_IncitationSaisieMail_Fermeture,
				(response) =>
				{
					if (!response)
					{
                        // SignOutOrSendSignal is not awaited here, so the finally block pops the
                        // modal and clears loading without waiting for the request.
                        ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
                        try
                        {
                            SignOutOrSendSignal().FireAndForget();
                        }
                        finally
                        {
                            NavigationService.PopModal();
                            ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                        }
					}
				},
                TextResources.PCE_IncitationSaisieMail_Saisir, TextResources.PCE_IncitationSaisieMail_Quitter
			);
		}

        private async Task SignOutOrSendSignal()
        {
            // A Blocked status removes the card, signs out and records "PCEStepFinal". Any other
            // status posts the denial, notifies account listeners and records "PCEStep2". The
            // cache flag is written only if the preceding calls do not throw.
            if (CurrentStatus == PCEStatus.Blocked)
            {
                var payload = new RemoveFidelityCardPayload { Referentials = ReferentialList.RefreshReferentialsForLogout() };
                await DependencyService.Get<HttpService>().Post<RemoveFidelityCardResponse>(ServiceDescriptor.MON_COMPTE_SUPPRIMER_CARTE, payload);
                await App.AppContext.ClearServicesOnLogoutAsync();

                CacheService.Current.AddValueString("PCEStepFinal", true);
            }
            else
            {
                var payloadOptin = new DenyMailInputPayload();
                await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.PCE_DENY_EMAIL, payloadOptin);

                Messenger.Default.Send(new Tools.Messages.Msg.CurrentAccountUpdatedMsg());

                CacheService.Current.AddValueString("PCEStep2", true);
            }
        }
    }
}
