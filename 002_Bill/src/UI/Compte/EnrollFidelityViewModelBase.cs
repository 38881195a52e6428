/*
 * Base for view models that register a fidelity card. Subclasses implement
 * CallFidelityCardRegistration, which is exposed as RegisterFidelityCardCmd.
 * ProcessFidelityCardRegistration builds a hashed payload, posts it, and reports the outcome
 * through the actionOnResult callback. Server codes 50 and 51 lead to an email step. The code is
 * either handed to customActionOnEmailRequired, or an email-entry view model is pushed whose
 * validation calls ProcessFidelityCardRegistration again with the email and opt-ins. Loading flags
 * are reset and any error popup is shown in the finally block.
 */
using Bill.Models.Compte.FidelityCardRegistration;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Core;

using System;
using Bill.Services.Http;
using System.Threading.Tasks;
using Bill.Helpers;
using Bill.Data;
using Bill.Services;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService;
using Bill.UI.PCE;
using Xamarin.Forms;

namespace Bill.UI.Compte
{
    public abstract class EnrollFidelityViewModelBase : ViewModelExtended
    {
        protected abstract Task CallFidelityCardRegistration();
        /// <summary>
        /// A new CommandAsync is created on every read of this property.
        /// </summary>
        public CommandAsync RegisterFidelityCardCmd => new CommandAsync(CallFidelityCardRegistration);

        private bool isValidButtonEnable;
        public bool IsValidButtonEnable { get => isValidButtonEnable; set => Set(() => IsValidButtonEnable, ref isValidButtonEnable, value); }

        public EnrollFidelityViewModelBase() : base(StatisticsInfo.Modules.Account, TrackView.None)
        {

        }

        /// <summary>
        /// If IsValidButtonEnable is false, it reports false at once and never enters the loading
        /// state. On the code 50/51 paths this call does not invoke actionOnResult; the result
        /// comes later from the nested call.
        /// </summary>
        internal async Task ProcessFidelityCardRegistration(string cardNumber, string password, Action<bool> actionOnResult, string email = null, bool? optinSms = null, bool? optinMail = null, bool? optinCom = null, Action<int> customActionOnEmailRequired = null)
        {
            if (!IsValidButtonEnable)
            {
                actionOnResult(false);
                return;
            }

            IsLoaded = false;
            IsLoading = true;

            bool displayError = false;
            string fidelityRegistrationErrorTitle = TextResources.Compte_LoginCarte_ErreurTitre;
            string fidelityRegistrationError = TextResources.Compte_LoginCarte_ErreurDescription;

            var builder = new FidelityCardRegistrationBuilder(cardNumber, password);
            var fidelityCardRegistrationPayload = builder.CreateRegistrationPayload();

            if (email != null)
            {
                // Opt-ins passed as null are sent as false through GetValueOrDefault.
                builder.AddPCEParameters(email, optinSms.GetValueOrDefault(), optinMail.GetValueOrDefault(), optinCom.GetValueOrDefault());
            }

            // CreateHash runs after the optional email parameters are added, and
            // builder.CreateHashAction is passed to Post.
            builder.CreateHash();

            try
            {
                var response = await DependencyService.Get<HttpService>().Post<GenericResponse<FidelityCardRegistrationResponse>>(ServiceDescriptor.MON_COMPTE_ENREGISTRER_CARTE, fidelityCardRegistrationPayload, builder.CreateHashAction);

                if (response.HasError())
                {
                    // Si c'est une carte PCE, on adapte notre UI pour que le user puisse renseigner un email + optins
                    if (response.Code == 51 || response.Code == 50)
                    {
                        // The nested call made after email entry passes OnEmailInvalid here. A
                        // second 50/51 response therefore reports the code back to the email view
                        // instead of pushing another page.
                        if (customActionOnEmailRequired != null)
                        {
                            customActionOnEmailRequired(response.Code);
                            return;
                        }

                        var emailEncartementViewModel = new EmailEncartementViewModel()
                        {
                            OptinPreferences = response.Data?.OptinPreferences,
                            OnEmailValidated = new Func<EmailInputViewModelBase.EmailValidationContext, Task>(async emailValidationContext =>
                            {
                                // On success, OnSuccess runs before actionOnResult(true). On
                                // failure, only actionOnResult(false) runs.
                                await ProcessFidelityCardRegistration(cardNumber, password, success =>
                                {
                                    if (success)
                                        emailValidationContext.OnSuccess();

                                    actionOnResult(success);
                                }, emailValidationContext.Email, emailValidationContext.OptinSms, emailValidationContext.OptinMail, emailValidationContext.OptinCom, emailValidationContext.OnEmailInvalid);
                            }),
                        };

                        await NavigationService.Push(emailEncartementViewModel);
                        return;
                    }
                    else
                    {
                        // The server's ErrorMsg replaces the description, while the default title
                        // is kept. The popup appears in finally, after this return.
                        displayError = true;
                        fidelityRegistrationError = response.ErrorMsg;

                        actionOnResult(false);
                        return;
                    }
                }
                else if (response.Data != null && response.Data.Referentials != null)
                {
                    // Success requires both Data and Referentials. Local referentials are updated
                    // from the sent payload and the response.
                    await ReferentialsUtils.UpdateReferentials(fidelityCardRegistrationPayload.Referentials, response.Data.Referentials);
                }
                else
                {
                    // A response with no error but no referentials is treated as a failure and
                    // shows the default message.
                    displayError = true;
                    actionOnResult(false);
                    return;
                }

                actionOnResult(true);
            }
            catch (NoConnectionException c)
            {
                fidelityRegistrationErrorTitle = TextResources.Commun_PopUp_Oups;
                fidelityRegistrationError = TextResources.Commun_Bandeau_PasInternet;
                displayError = true;
                actionOnResult(false);
            }
            catch (ServerException e)
            {
                // The error message is read from the response carried by the exception.
                var response = (GenericResponse<FidelityCardRegistrationResponse>)e.Response;

                displayError = true;
                fidelityRegistrationError = response.ErrorMsg;
                actionOnResult(false);
            }
            finally
            {
                // The finally block runs on every path inside try, including the returns after the
                // email step, so the loading state is cleared even when the email page was pushed.
                IsLoading = false;
                IsLoaded = true;

                if (displayError)
                {
                    MessageHelper.DisplayError(fidelityRegistrationErrorTitle, fidelityRegistrationError, null);
                }
            }
        }
    }
}
