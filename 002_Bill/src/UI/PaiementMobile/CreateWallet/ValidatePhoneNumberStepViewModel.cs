/*
 * Drives the wallet-creation step where the user types the 4-character code sent to the phone
 * number received through the "PhoneNumberKey" parameter. The next-step command is enabled only
 * while PhoneCode has exactly 4 characters. On Android, while the page is visible, the view model
 * listens for SMS-retriever messages that fill the code in automatically. Submitting posts the
 * number and code to the validation service: a valid answer pushes WalletUserInfosViewModel with
 * the phone number and a creation flag, and any other answer shows an error popup. Retry pops back
 * to the previous page.
 */
using Bill.Data;
using Bill.Helpers;
using Bill.Models.PaiementMobile;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public class ValidatePhoneNumberStepViewModel : CreateWalletViewModelBase
    {
        private string _phoneCode;
        public Command GotoNextStepCommand { get; set; }
        public Command RetryCommand => new Command(() => Retry());

        private string _phoneNumber;

        public string PhoneCode
        {
            get { return _phoneCode; }
            set
            {
                Set(() => PhoneCode, ref _phoneCode, value);
                // Without this call the bound button would keep its old enabled state.
                // GotoNextStepCommand is created in the constructor, so it already exists before
                // PhoneCode is first set.
                GotoNextStepCommand.ChangeCanExecute();

            }
        }
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                Set(() => PhoneNumber, ref _phoneNumber, value);
                // DescriptionAndNumber is computed from _phoneNumber and has no setter, so it must
                // be announced here for the text to update.
                RaisePropertyChanged(() => DescriptionAndNumber);
            }
        }

        private string _imageName;

        public string ImageName
        {
            get { return _imageName; }
            private set { Set(() => ImageName, ref _imageName, value); }
        }

        private bool isPasswordVisible;

        public bool IsPasswordVisible
        {
            get { return isPasswordVisible; }
            private set { Set(() => IsPasswordVisible, ref isPasswordVisible, value); }
        }

        public Command PasswordVisibilityCmd => new Command(ChangePasswordVisibility);


        /// <summary>
        /// The icon is chosen from the old flag before the flag is flipped. Hidden (false) switches
        /// to the open-eye icon and becomes visible; visible does the reverse.
        /// </summary>
        private void ChangePasswordVisibility()
        {
            if (IsPasswordVisible)
            {
                ImageName = "icone_oeuil_ferme";
            }
            else
            {
                ImageName = "icone_oeuil_ouvert";
            }

            IsPasswordVisible = !IsPasswordVisible;
        }


        /// <summary>
        /// string.Format treats a null phone number as an empty string, so the text shows no number
        /// until the parameter arrives.
        /// </summary>
        public string DescriptionAndNumber => string.Format(Data.TextResources.PaiementMobile_SaisieCodeTelephone_DescriptionCode, _phoneNumber);


        public ValidatePhoneNumberStepViewModel() : base()
        {
            // Starts with the closed-eye icon to match IsPasswordVisible's default of false.
            ImageName = "icone_oeuil_ferme";
            GotoNextStepCommand = new Command(async () => GotoNextStep(), CanExecuteGoToNextStep);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // SMS auto-fill is only registered on Android. It is paired with the Unregister call
            // in OnDisappearing.
            if (Device.RuntimePlatform == Device.Android)
            {
                // Module SMS
                DependencyService.Get<IListenToSmsRetriever>().ListenToSmsRetriever();
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AutoOTPForAndroid>(this, AutoFieldAndroid);
            }
        }


        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            // Unregister(this) drops every registration of this instance, including the
            // AutoOTPForAndroid handler.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
        }

        private void AutoFieldAndroid(AutoOTPForAndroid autoOTP)
        {
            // Going through the property also re-evaluates the command, so a received 4-character
            // code enables the next step at once.
            PhoneCode = autoOTP.Code;
        }

        private bool CanExecuteGoToNextStep()
        {
            // Only the length is checked: "12a4" passes, while "123", "12345" and null fail.
            if (PhoneCode != null && PhoneCode.Length == 4)
            {
                return true;
            }

            return false;
        }

        private async Task GotoNextStep()
        {

            // Bound properties are changed on the UI thread.
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoading = true;
            });
            var phoneNumberValidationCodePayload = new PhoneNumberValidationCodePayload(PhoneNumber, PhoneCode);
            try
            {
                var responseAttempLogin = await DependencyService.Get<HttpService>().Post<GenericResponse<PhoneNumberValidationCodeResponse>>(ServiceDescriptor.PAIEMENT_MOBILE_VALIDER_CODE, phoneNumberValidationCodePayload);

                // The callback passed to the popup sends NeedFocusOnElementMsg, for the view to
                // refocus the code field.
                if (responseAttempLogin.HasError())
                {
                    MessageHelper.DisplayError(Data.TextResources.Commun_PopUp_Oups, responseAttempLogin.ErrorMsg, () => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new NeedFocusOnElementMsg()));
                    return;
                }

                if (responseAttempLogin.Data.IsValid)
                {
                    var walletContentPageViewModel = new WalletUserInfosViewModel();
                    // bool.ToString() gives "True", so the next view model receives that string.
                    walletContentPageViewModel.AddParameter("FromCreationWalletKey", true.ToString());
                    walletContentPageViewModel.AddParameter("PhoneNumberKey", PhoneNumber);
                    NavigationService.Push(walletContentPageViewModel);
                }
                else
                {
                    MessageHelper.DisplayError(Data.TextResources.Commun_PopUp_Oups, responseAttempLogin.Data.ErrorMessage, () => GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new NeedFocusOnElementMsg()));
                }

            }
            catch (NoConnectionException)
            {
                MessageHelper.DisplayError(Data.TextResources.Commun_PopUp_Oups, Data.TextResources.Commun_Bandeau_PasInternet);
            }

            finally
            {
                // Runs on every path, including the early return after an error and exceptions
                // other than NoConnectionException, which are not caught here.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            }
        }

        private async Task Retry()
        {
            await NavigationService.PopBackInNavigationPage();
        }

        internal override void OnParameterSet(string key, string value)
        {
            base.OnParameterSet(key, value);
            // Reads "PhoneNumberKey" from all stored parameters whenever any key is set. If it is
            // absent, the current PhoneNumber is kept.
            var phoneNumber = Parameters.FirstOrDefault(parameter => parameter.Key == "PhoneNumberKey")?.Value;

            if (phoneNumber == null)
            {
                return;
            }

            PhoneNumber = phoneNumber;
        }
    }
}
