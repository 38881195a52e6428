/*
 * View model for a modal screen that shows the account's personal data and lets the user edit and
 * submit it. The base class loads from cache and then from the server through LoadData, which
 * stores the result and subscribes to its PropertyChanged so that edits mark the data as modified
 * and refresh the validate command. Modify leaves reading mode only when the network is connected.
 * ValidateModification posts the edited data, turns error codes into the two email flags, and on
 * success returns to reading mode and reloads from the server. Close asks for confirmation only
 * when edits made in edit mode are pending.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.ViewModels;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Compte
{
    public class ModifyPersonalDataViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Age in years that the birth date must reach by today for CheckIfAgeAndValid to pass.
        /// </summary>
        private const int ServiceMinimumRequiredAge = 18;


        private bool _readingMode = true;
        private bool _isEmailValid = true;

        private AccountPersonalData _accountPersonalData;
        /// <summary>
        /// Set by any property change on the loaded data and cleared when Modify enters edit mode;
        /// Close reads it to decide whether to confirm.
        /// </summary>
        private bool _accountPersonalDataModified;
        private Action _reloadTrustBadgeTriggerAction;
        private bool _isPostalCodeValid;
        private bool _isEmailNotExist;

        public event EventHandler FocusEmail;

        /// <summary>
        /// Removing the handler before adding it keeps a single copy of this instance's handler on
        /// the app-wide BackFromBackground event.
        /// </summary>
        public ModifyPersonalDataViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Account, TrackView.None)
        {
            CloseCommand = new Command(Close);
            // Whether the command can run comes from CanExecuteValidateModification, re-checked
            // when ReadingMode changes or the data raises PropertyChanged.
            ValidateModificationCommand = new CommandAsync(ValidateModification, CanExecuteValidateModification);
            App.AppContext.BackFromBackground -= UpdateFromBackground;
            App.AppContext.BackFromBackground += UpdateFromBackground;
        }

        public Command CloseCommand { get; set; }
        /// <summary>
        /// These getters build a new Command on each read, unlike the two commands created in the
        /// constructor.
        /// </summary>
        public Command ModifyCommand => new Command(Modify);
        public Command ValidateModificationCommand { get; private set; }
        public Command ShowNotEditableMessageCommand => new Command(ShowNotEditable);

        public AccountPersonalData AccountPersonalData
        {
            get => _accountPersonalData;
            set => Set(() => AccountPersonalData, ref _accountPersonalData, value);
        }

        public bool ReadingMode
        {
            get => _readingMode;
            set
            {
                // Set returns true only on a real change, so the command is refreshed only when
                // the mode actually switches.
                if (Set(() => ReadingMode, ref _readingMode, value))
                {
                    ValidateModificationCommand.ChangeCanExecute();
                }
            }
        }

        public bool IsEmailValid
        {
            get => _isEmailValid;
            set => Set(() => IsEmailValid, ref _isEmailValid, value);
        }

        public bool IsEmailNotExist
        {
            get => _isEmailNotExist;
            set => Set(() => IsEmailNotExist, ref _isEmailNotExist, value);
        }
        
        /// <summary>
        /// True only when that service is activated and the current account's status is Enrolled.
        /// </summary>
        public bool IsPassJeuneEnrolled => ServiceDescriptor.PASS_JEUNES_UPLOAD_DOCUMENT.IsActivated() && App.AppContext.CurrentAccount.CurrentPassJeunesStatus == AccountPersonalData.PassJeunesStatus.Enrolled;
        
        public bool IsPostalCodeValid
        {
            get
            {
                // In reading mode the postal code counts as valid whatever the stored flag says,
                // so no error shows until editing starts.
                if (ReadingMode) return true;
                return _isPostalCodeValid;
            }
            set => Set(() => IsPostalCodeValid, ref _isPostalCodeValid, value);
        }

        public override async Task<bool> LoadDataFromCache() => await LoadData(false);
        public override async Task<bool> LoadDataFromServer() => await LoadData(true);

        private async Task<bool> LoadData(bool forceServerData)
        {
            AccountPersonalData personalData;

            if (!forceServerData)
            {
                personalData = await DependencyService.Get<CRCCacheService>().Get<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken);
            }
            else
            {
                // Server path: if the fetched data equals what is already shown, the current
                // object and its subscription are kept and true is returned.
                personalData = await DependencyService.Get<CRCCacheService>().FetchAsync<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken);

                if (personalData.IsEqualWith(AccountPersonalData))
                {
                    return true;
                }
            }

            // Nothing loaded: the caller gets false and the current data stays as it is.
            if (personalData == null) return false;

            AccountPersonalData = personalData;

            // Each newly assigned object gets the handler, so later edits mark the data as
            // modified.
            AccountPersonalData.PropertyChanged += AccountPersonalDataPropertyChanged;

            return true;
        }

        private void Modify()
        {
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
                return;
            }

            // Reset so that only edits made after entering edit mode count as unsaved changes.
            _accountPersonalDataModified = false;

            ReadingMode = false;
        }

        void AccountPersonalDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _accountPersonalDataModified = true;
            ValidateModificationCommand.ChangeCanExecute();
        }

        private bool CanExecuteValidateModification()
        {
            if (AccountPersonalData == null)
            {
                return false;
            }

            var emailIsValid = !string.IsNullOrWhiteSpace(AccountPersonalData.Email) && MailHelper.Validate(AccountPersonalData.Email);
            // Side effect: updates IsPostalCodeValid, which the return expression below reads.
            CheckPostalCode();

            return !string.IsNullOrWhiteSpace(AccountPersonalData.FirstName)
                && !string.IsNullOrWhiteSpace(AccountPersonalData.LastName)
                && emailIsValid
                && IsPostalCodeValid
                && PhoneHelper.Validate(AccountPersonalData.PhoneNumberCellular, true)
                && PhoneHelper.Validate(AccountPersonalData.PhoneNumber, false)
                && CheckIfAgeAndValid();
        }

        private void CheckPostalCode()
        {
            IsPostalCodeValid = PostalCodeHelper.Validate(AccountPersonalData.PostalCode, false);
        }

        public bool CheckIfAgeAndValid()
        {
            if (AccountPersonalData == null) return false;

            if (AccountPersonalData.BirthDate.HasValue)
            {
                // Adds 18 years to the birth date. For someone born on 15 March of year Y, the
                // limit is 15 March of Y+18, and the check passes from that day on. A 29 February
                // birth date maps to 28 February in a non-leap year, as AddYears does.
                DateTime limitDate = new DateTime(AccountPersonalData.BirthDate.Value.Date.AddYears(ServiceMinimumRequiredAge).Ticks);

                return limitDate <= DateTime.Now.Date;
            }

            // A missing birth date fails the check.
            return false;
        }

        private async Task ValidateModification()
        {
            try
            {
                IsLoading = true;

                var payload = new ModifyAccountPersonalDataPayload(AccountPersonalData);;

                // The postal code is trimmed only when the payload carries one; the trimmed value
                // is taken from AccountPersonalData.
                if(payload.PostalCode != null)
                {
                    payload.PostalCode = AccountPersonalData.PostalCode.Trim();
                }
                
                var response = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.MON_COMPTE_MODIFIER_INFORMATIONS, payload);

                // A null response is treated like an error response.
                if (response == null || response.HasError())
                {
                    // Code 51 clears both email flags, while code 50 sets IsEmailNotExist and
                    // keeps the email valid; both raise FocusEmail so the view can move focus to
                    // the email field.
                    if (response?.Code == 51)
                    {
                        IsEmailValid = false;
                        IsEmailNotExist = false;

                        FocusEmail?.Invoke(this, EventArgs.Empty);
                    }
                    else if (response?.Code == 50)
                    {
                        IsEmailNotExist = true;
                        IsEmailValid = true;

                        FocusEmail?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        // Any other failure clears both email flags without moving focus, and the
                        // screen stays in edit mode.
                        IsEmailValid = true;
                        IsEmailNotExist = false;
                    }

                    return;
                }

                // On success the screen returns to reading mode, then reloads from the server so
                // it shows the server's stored values.
                IsEmailValid = true;
                ReadingMode = true;

                await LoadDataFromServer();
            }
            finally
            {
                // The finally block resets IsLoading on the UI thread, even after the early return
                // or an exception.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                });
            }
        }

        private void Close()
        {
            // Confirmation is asked only while editing with changes made; answering no leaves the
            // modal open.
            if (!ReadingMode && _accountPersonalDataModified)
            {
                MessageHelper.DisplayConfirmation(TextResources.Compte_ModificationInfosPersonnelles_TitreAnnuler, TextResources.Compte_ModificationInfosPersonnelles_TextAnnuler,
                (bool answer) =>
                {
                    if (answer)
                    {
                        NavigationService.PopModal(false, true);
                    }
                });
            }
            else
            {
                NavigationService.PopModal(false, true);
            }
        }

        private void ShowNotEditable()
        {
            MessageHelper.DisplayInformation(string.Empty, TextResources.Compte_InfoPerso_Blocage);
        }

        private void UpdateFromBackground(object sender, EventArgs e)
        {
            // Runs when the app comes back from the background and invokes the action only if one
            // is set.
            _reloadTrustBadgeTriggerAction?.Invoke();
        }
    }
}
