/*
 * View model for the user-information step of the mobile-payment wallet flow, used both when
 * creating a wallet and when editing existing details. Parameters passed before display choose the
 * mode and supply the phone number, and OnAppearing fills UserInfos from the current account.
 * While the page is shown, every UserInfos property change re-evaluates whether the next-step
 * command can run; the check covers names, age, email and acceptance of the terms panel. In
 * creation mode the next step sends the user data once, reads the wallet state and navigates
 * according to it; in edit mode it simply goes back.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.PaiementMobile;
using Bill.Services;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using VelraDor.Model;
using Xamarin.Forms;
using Bill.UI.PaiementMobile.MethodesPaiement;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public class WalletUserInfosViewModel : CreateWalletViewModelBase
    {
        #region Parameters

        /// <summary>
        /// Parameter key whose value is compared with true.ToString(), so "True" selects creation
        /// mode and any other value selects edit mode.
        /// </summary>
        public const string FromCreationWalletKey = "FromCreationWalletKey";

        #endregion

        #region Constants

        /// <summary>
        /// Minimum age in years, added to the birth date in CanExecuteGoToNextStep.
        /// </summary>
        private const int ServiceMinimumRequiredAge = 18;

        #endregion

        #region Attributs

        private  bool _isMailValid;

        private bool _isAgeValid;

        private bool _isCGUValidated;
        private bool _isCreationProcess;
        private string _subtitleText;
        private string _modifyButtonText;
        private string _phoneNumber;
        /// <summary>
        /// Becomes true once SetUserInfo succeeds, so tapping next again after a failed
        /// wallet-state read does not resend the user data.
        /// </summary>
        private bool _userInfoAlreadySet; 

        /// <summary>
        /// Read by CloseView to decide whether closing dismisses the terms panel or stops the whole
        /// creation flow.
        /// </summary>
        public bool IsCGUOpen = false;

        #endregion

        #region Event

        /// <summary>
        /// Raised from OnAppearing when the account has no usable email, so the view can ask for
        /// one.
        /// </summary>
        public EventHandler TriggerManualVerificationEmail;
        public EventHandler TriggerCloseCguTransition;
        public EventHandler TriggerOpenCguTransition;

        #endregion

        #region Commands

        public CommandAsync GotoNextStepCommand { get; set; }

        public Command CancelModifyCommand => new Command(CancelModify);
        public Command ValidCGUCommand => new Command(ValidateCGU);
        public Command ShowCGUCommand => new Command(ShowCGU);

        public Command CloseViewCommand => new Command(CloseView);

        public bool IsCGUValidated
        {
            get => _isCGUValidated;
            set => Set(() => IsCGUValidated, ref _isCGUValidated, value);
        }

        public bool IsMailValid
        {
            get => _isMailValid;
            set => Set(() => IsMailValid, ref _isMailValid, value);
        }
      
        public string ModifyButtonText
        {
            get => _modifyButtonText;
            set => Set(() => ModifyButtonText, ref _modifyButtonText, value);
        }

        public string SubtitleText
        {
            get => _subtitleText;
            set => Set(() => SubtitleText, ref _subtitleText, value);
        }

        public bool IsCreationProcess
        {
            get => _isCreationProcess;
            set => Set(() => IsCreationProcess, ref _isCreationProcess, value);
        }

        public bool IsAgeValid
        {
            get => _isAgeValid;
            set => Set(() => IsAgeValid, ref _isAgeValid, value);
        }

        public UserInfos UserInfos { get; set; } = new UserInfos();

        #endregion

        #region Constructors

        public WalletUserInfosViewModel()
        {
            GotoNextStepCommand = new CommandAsync(GotoNextStep, CanExecuteGoToNextStep);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only these two keys are handled here; if FromCreationWalletKey never arrives, the page
        /// stays in edit mode with no subtitle or button text set.
        /// </summary>
        internal override void OnParameterSet(string key, string value)
        {
            base.OnParameterSet(key, value);

            if (key == FromCreationWalletKey)
            {
                IsCreationProcess = value == true.ToString();
                if (IsCreationProcess)
                {
                    SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_SousTitreVue;
                    ModifyButtonText = TextResources.PaiementMobile_SaisieCodeFid_SuivantBouton;
                }
                else
                {
                    SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_ModificationSousTitre;
                    ModifyButtonText = TextResources.PaiementMobile_InfosUtilisateur_ValiderBouton;
                }
            }

            if (key == "PhoneNumberKey")
            {
                // Stored only to be sent with SetUserInfo in creation mode.
                _phoneNumber = value;
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing before the assignments below means each prefilled value immediately
            // refreshes the next-step command's enabled state.
            UserInfos.PropertyChanged += UserInfosOnPropertyChanged;
            UserInfos.FirstName = App.AppContext.CurrentAccount.FirstName;
            UserInfos.LastName = App.AppContext.CurrentAccount.LastName;
            UserInfos.EmailAddress = App.AppContext.CurrentAccount.Email;
            if (string.IsNullOrWhiteSpace(UserInfos.EmailAddress))
            {
                TriggerManualVerificationEmail?.Invoke(this, EventArgs.Empty);
            }

            UserInfos.BirthDate = App.AppContext.CurrentAccount.BirthDate;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Pairs with the subscription in OnAppearing; without it each new appearance would add
            // another handler.
            UserInfos.PropertyChanged -= UserInfosOnPropertyChanged;
        }

        private void UserInfosOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            GotoNextStepCommand.ChangeCanExecute();
        }

        private void CancelModify()
        {
            NavigationService.PopBackInNavigationPage();
        }

        private async Task GotoNextStep()
        {
            if (IsCreationProcess)
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true, false);                

                if (!_userInfoAlreadySet)
                {
                    // GenderCode is parsed as an integer and cast to the service's gender enum, so
                    // a non-numeric code throws here.
                    var genderCode = (PaiementMobileServiceExtensions.PaiementMobileGender)int.Parse(App.AppContext.CurrentAccount.GenderCode);
                    string civility = AccountPersonalDataReferentials.Genders[App.AppContext.CurrentAccount.GenderCode];

                    // The cast of BirthDate relies on CanExecuteGoToNextStep having required
                    // BirthDate.HasValue.
                    var setUserInfoRequestSucceeded = await _paiementMobileService.SetUserInfo(App.AppContext.FidelityCardNumber,  genderCode,
                                                                                                UserInfos.FirstName, UserInfos.LastName, UserInfos.EmailAddress, _phoneNumber, (DateTime)UserInfos.BirthDate);

                    // The flag stays false on failure, so the next tap sends the user data again.
                    if (!setUserInfoRequestSucceeded)
                    {
                        ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                        return;
                    }

                    _userInfoAlreadySet = true;
                }

                WalletState walletState;

                // A failed state read is logged and the spinner cleared; the user can retry
                // without resending user info.
                try
                {
                    walletState = await _paiementMobileService.GetWalletStateAsync();
                }
                catch (Exception e)
                {
                    Logger.WriteLog($"GetWalletState error {e}");
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                    return;
                }

                    // Each handled state replaces this page in the stack; states not listed here
                    // leave the user on this page.
                    switch (walletState)
                    {
                        case WalletState.noPwdWalletRequested:

                            var passwordWalletViewModel = new PasswordWalletViewModel();
                            passwordWalletViewModel.AddParameter(FromCreationWalletKey, true.ToString());
                            await NavigationService.Push(passwordWalletViewModel, NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;

                        case WalletState.pinWalletRequested:

                            PaiementMobileAuthenticationResult walletAuthentication = null;

                            // The callback is registered before OnPinRequired so the PIN result is
                            // handled here: it closes the PIN modal, pairs the wallet with the
                            // encoded PIN and mapping, refreshes the state and opens the payment
                            // home only if pairing succeeded.
                            _paiementMobileService.OnPinResponse = async (walletAuthenticationResult) =>
                            {
                                NavigationService.PopModal();
                                ThreadHelper.InvokeOnUIThread(() => IsLoading = true, false);

                                walletAuthentication = walletAuthenticationResult;

                                if (await _paiementMobileService.PairingWallet(walletAuthentication.EncodedPin, walletAuthentication.Mapping))
                                {
                                    await _paiementMobileService.GetWalletStateAsync();
                                    await NavigationService.Push<HomePaiementMobileViewModel>(NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                                }

                                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                            };

                            _paiementMobileService.OnPinRequired();
                            ThreadHelper.InvokeOnUIThread(() => IsLoading = true, false);
                            break;

                        case WalletState.activationWalletTokenRequested:
                           
                            var paymentCardListViewModel = new PaymentCardListViewModel();
                            paymentCardListViewModel.AddParameter("IsPopModalNeededKey", true.ToString());
                            
                            await NavigationService.Push(paymentCardListViewModel, NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;

                        case WalletState.isWalletConnected:

                            await NavigationService.Push<HomePaiementMobileViewModel>(NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;
                    }
                

                // Runs after whichever branch of the switch was taken, ending the loading state
                // set at the start.
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
            }
            else
            {
                // In edit mode nothing is sent; the button only returns to the previous page.
                await NavigationService.PopBackInNavigationPage();
            }
        }

        /// <summary>
        /// Also updates IsAgeValid and IsMailValid as a side effect so the view can show errors. A
        /// missing birth date or a null email counts as valid for those flags, so no error shows,
        /// yet the HasValue and blank-email checks below still block the command. The age test is
        /// strict: on the 18th birthday, BirthDate plus 18 years equals today, which is not earlier
        /// than today, so the user is only accepted from the next day.
        /// </summary>
        private bool CanExecuteGoToNextStep()
        {
            IsAgeValid = !UserInfos.BirthDate.HasValue || UserInfos.BirthDate.Value.Date.AddYears(ServiceMinimumRequiredAge) < DateTime.Now.Date;
            IsMailValid = UserInfos.EmailAddress == null || MailHelper.Validate(UserInfos.EmailAddress);
           
           return !string.IsNullOrWhiteSpace(UserInfos.FirstName) && !string.IsNullOrWhiteSpace(UserInfos.LastName) &&
                   UserInfos.BirthDate.HasValue && IsAgeValid && IsCGUValidated && !string.IsNullOrWhiteSpace(UserInfos.EmailAddress) && IsMailValid;    
        }
        
        /// <summary>
        /// Opens the terms panel only while the terms are not yet accepted, and swaps the subtitle
        /// for the terms title.
        /// </summary>
        private void ShowCGU()
        {
            if (!IsCGUValidated)
            {
                SubtitleText = TextResources.PaiementMobile_CGU_Titre;
            
                TriggerOpenCguTransition.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Restores the subtitle for the current mode and closes the panel. ChangeCanExecute is
        /// called here because IsCGUValidated is not a UserInfos property and so does not reach
        /// UserInfosOnPropertyChanged.
        /// </summary>
        private void ValidateCGU(object obj)
        {
            IsCGUValidated = true;

            if (IsCreationProcess)
                SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_SousTitreVue;
            else
                SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_ModificationSousTitre;
            
            TriggerCloseCguTransition.Invoke(this, EventArgs.Empty);
            GotoNextStepCommand.ChangeCanExecute();
        }

        /// <summary>
        /// When the terms panel is open, closing only dismisses it and restores the mode's
        /// subtitle; otherwise it runs the inherited command that stops account creation.
        /// </summary>
        private void CloseView()
        {
            if (IsCGUOpen)
            {
                if (IsCreationProcess)
                    SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_SousTitreVue;
                else
                    SubtitleText = TextResources.PaiementMobile_InfosUtilisateur_ModificationSousTitre;
                
                TriggerCloseCguTransition?.Invoke(this, EventArgs.Empty);
            }
            else
                StopCreationAccountCmd?.Execute(null);
        }
        #endregion
    }
}
