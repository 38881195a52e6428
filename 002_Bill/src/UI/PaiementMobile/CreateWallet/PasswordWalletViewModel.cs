/*
 * Drives a four-digit wallet PIN screen that either creates a wallet PIN or changes an existing
 * one. OnParameterSet picks the mode and starting step and shuffles the on-screen digits. Load,
 * run from OnAppearingAsync, fetches the keyboard mapping from the payment service, and KeyEntered
 * indexes into that mapping on every key press. Each pressed digit is translated through the
 * mapping and stored as a byte; after four bytes the current PasswordStep decides whether to
 * verify the old PIN, keep the first entry or compare the confirmation. A matching confirmation
 * sends the encoded bytes and the mapping to the service, then navigates away.
 */
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Services;
using Bill.Tools.Framework;
using Bill.UI.PaiementMobile.MethodesPaiement;
using VelraDor.EntryPoint;
using VelraDor.Model;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public class PasswordWalletViewModel : CreateWalletViewModelBase
    {
        /// <summary>
        /// Sizes the three PIN buffers; KeyEntered also tests for a full entry with the literal 4,
        /// so both must change together.
        /// </summary>
        private const int PASSWORD_LENGTH = 4;
        /// <summary>
        /// Parameter key whose value, compared with bool.TrueString, chooses creation mode or
        /// modification mode.
        /// </summary>
        public const string FromCreationWalletKey = nameof(FromCreationWalletKey);
        bool _isCreationProcess = true;

        string _subtitleText;
        string _modifyButtonText;
        bool _isValidButtonEnable;

        bool _isWalletPasswordVisible;
        bool _isConfirmWalletPasswordVisible;

        string _imageNameForCreation;
        string _imageNameForConfirmation;
        
        string stepOneText;
        string _stepTwo;
        string _oldStep;
        string _actualStepText;

        public string ModifyButtonText
        {
            get => _modifyButtonText;
            set => Set(() => ModifyButtonText, ref _modifyButtonText, value);
        }
        public string ActualStepText
        {
            get => _actualStepText;
            set => Set(() => ActualStepText, ref _actualStepText, value);
        }
        public string StepOneText
        {
            get => stepOneText;
            set => Set(() => StepOneText, ref stepOneText, value);
        }
        public string StepTwoText
        {
            get => _stepTwo;
            set => Set(() => StepTwoText, ref _stepTwo, value);
        }
        public string OldStepText
        {
            get => _oldStep;
            set => Set(() => OldStepText, ref _oldStep, value);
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
        public bool IsValidButtonEnable
        {
            get => _isValidButtonEnable;
            set => Set(() => IsValidButtonEnable, ref _isValidButtonEnable, value);
        }
        public bool IsWalletPasswordVisible
        {
            get => _isWalletPasswordVisible;
            private set => Set(() => IsWalletPasswordVisible, ref _isWalletPasswordVisible, value);
        }
        public bool IsConfirmWalletPasswordVisible
        {
            get => _isConfirmWalletPasswordVisible;
            private set => Set(() => IsConfirmWalletPasswordVisible, ref _isConfirmWalletPasswordVisible, value);
        }
        public List<int> KeyboardNumbers
        {
            get => _keyboardNumbers;
            set => Set(() => KeyboardNumbers, ref _keyboardNumbers, value);
        }
        public string ImageNameForCreation
        {
            get => _imageNameForCreation;
            private set => Set(() => ImageNameForCreation, ref _imageNameForCreation, value);
        }
        public string ImageNameForConfirmation
        {
            get => _imageNameForConfirmation;
            private set => Set(() => ImageNameForConfirmation, ref _imageNameForConfirmation, value);
        }

        /// <summary>
        /// Gestion de l'étape du code
        /// </summary>
        int _stepPass;
        /// <summary>
        /// Number of digits entered for the current step, from 0 to 4; it is also the write
        /// position in _encodedPin.
        /// </summary>
        public int StepPass
        {
            get => _stepPass;
            set => Set(() => StepPass, ref _stepPass, value);
        }
        /// <summary>
        /// A new Command is built on each read, and the Task returned by KeyEntered is not awaited,
        /// so exceptions from it do not reach the caller.
        /// </summary>
        public Command<int> KeyEnteredCommand
        { get => new Command<int>((key) => KeyEntered(key)); }
        public Command EraseCommand
        { get => new Command(ErasePassword); }
        public enum PasswordStep
        {
            OldInput = 0,
            FirstInput = 1,
            ValidationInput= 2
        }
        /// <summary>
        /// Step actuelle pour les actions a réaliser.
        /// </summary>
        PasswordStep _currentStep;
        /// <summary>
        /// The setter raises ChangeStep only when the value really changes, so the view is told
        /// about transitions and not about repeated assignments.
        /// </summary>
        PasswordStep CurrentStep
        {
            get => _currentStep;
            set
            {
                if(_currentStep != value)
                {
                    _currentStep = value;
                    ChangeStep?.Invoke(this, CurrentStep);
                }
            }
            
        }
        public EventHandler<PasswordStep> ChangeStep;
        /// <summary>
        /// Holds the mapped bytes of the entry in progress and is reused by every step; each step
        /// copies it out before it is overwritten.
        /// </summary>
        byte[] _encodedPin = new byte[PASSWORD_LENGTH];
        /// <summary>
        /// Pin code
        /// First input of validation process
        /// </summary>
        byte[] _firstPin = new byte[PASSWORD_LENGTH];
        /// <summary>
        /// Pin code
        /// Old PIN code entered when changing the code
        /// </summary>
        byte[] _oldPin = new byte[PASSWORD_LENGTH];
        /// <summary>
        /// Mapping du clavier
        /// </summary>
        List<int> _keyboardNumbers;
        /// <summary>
        /// Mapping returned by the payment service, indexed by the digit the user pressed; the
        /// encoded bytes only make sense together with the mapping used to produce them.
        /// </summary>
        List<byte> _keyboardMapping;
        /// <summary>
        /// Page en fonction de la création ou modification
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal override void OnParameterSet(string key, string value)
        {
            base.OnParameterSet(key, value);

            // tester est ce que nous sommes en mode création de wallet
            if (key == FromCreationWalletKey)
            {
                // Only the exact text "True" selects creation; any other value, including "true"
                // in lower case, selects PIN modification.
                IsCreationProcess = value == bool.TrueString;
                if (IsCreationProcess)
                {
                    CurrentStep = PasswordStep.FirstInput;
                    SubtitleText = TextResources.PaiementMobile_CreationCode_SousTitreVue;
                    ModifyButtonText = TextResources.PaiementMobile_SaisieCodeFid_SuivantBouton;
                    StepOneText = TextResources.PaiementMobile_CreationCode_ChoixCode;
                    StepTwoText = TextResources.PaiementMobile_CreationCode_ConfirmationCode;
                    ActualStepText = StepOneText;
                }
                else
                {
                    // _currentStep starts at OldInput (0), so this first assignment raises no
                    // ChangeStep event.
                    CurrentStep = PasswordStep.OldInput;
                    SubtitleText = TextResources.PaiementMobile_CreationCode_ModificationSousTitre;
                    ModifyButtonText = TextResources.PaiementMobile_CreationCode_ModifierBoutton;
                    OldStepText = TextResources.PaiementMobile_CreationCode_AncienCode;
                    StepOneText = TextResources.PaiementMobile_CreationCode_ModifierDescription;
                    StepTwoText = TextResources.PaiementMobile_CreationCode_ConfirmationModifierCode;
                    ActualStepText = OldStepText;
                }
            }
            // generres les 10 les chiffres du pavé
            CreateRandomKeyboard();         
        }

        public PasswordWalletViewModel() : base()
        {
            IsValidButtonEnable = false;
        }

        public override Task OnAppearingAsync()
        {
            return Load();
        }

        /// <summary>
        /// Resets the validate button, records whether the network is reachable and warns if it is
        /// not, then loads the keyboard mapping that KeyEntered needs before any key is handled.
        /// </summary>
        async Task Load()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsValidButtonEnable = false;
                RaisePropertyChanged(nameof(IsValidButtonEnable));
            });

            if (!IsNetworkConnected)
            {
                NoConnectionNoData = true;

                Messenger.Default.Send(new DisplayStatusMessage(
                 DisplayStatusMessage.GeneralMessage.NoConnexion,
                 DisplayStatusMessage.Severity.Warning));
            }
            else
            {
                NoConnectionNoData = false;
            }
            // récupérer le mapping du clavier
            _keyboardMapping = _paiementMobileService.GetKeyboardMapping();

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
            });
        }

        private void CreateRandomKeyboard()
        {
            int[] TenDigits = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

            // Only the display order of the digits is shuffled; the value passed to KeyEntered is
            // still the digit itself.
            KeyboardNumbers = Extensions.IxneliaHelperExtensions.Shuffle<int>(TenDigits).ToList();
        }

        async Task KeyEntered(int digitEntered)
        {
            // Once four digits are stored, further presses are ignored until StepPass goes down
            // again, for example through ErasePassword.
            if (StepPass >= _encodedPin.Length)
                return;
            // The digit is used as an index into the service mapping, so the mapping must be
            // loaded and cover that digit, for example digit 7 stores _keyboardMapping[7].
            _encodedPin[StepPass] = _keyboardMapping[int.Parse(digitEntered.ToString())];
            StepPass++;
            
            // Steps only advance when the fourth digit arrives.
            if (StepPass == 4)
            {
                switch (CurrentStep)
                {
                    case PasswordStep.OldInput:
                        // Clone keeps the saved copy apart from later writes into _encodedPin.
                        _oldPin = (byte[])_encodedPin.Clone();
                        // The step moves forward before the server check finishes, so the view
                        // briefly sees FirstInput even when the old PIN is then rejected.
                        CurrentStep = PasswordStep.FirstInput;
                        // Vérifier que l'ancien mot de passe est correcte
                        if (!await CheckOldPassword())
                        {
                            CurrentStep = PasswordStep.OldInput;
                            // After a rejected old PIN a fresh mapping is fetched, so the next
                            // entry is encoded with new values.
                            _keyboardMapping = _paiementMobileService.GetKeyboardMapping();
                        }
                        break;
                    case PasswordStep.FirstInput:
                        // The first choice is kept so the confirmation entry can be compared with
                        // it byte by byte.
                        _firstPin = (byte[])_encodedPin.Clone();
                        CurrentStep = PasswordStep.ValidationInput;
                        break;
                    case PasswordStep.ValidationInput:
                        // On a mismatch the process restarts at the mode's first step with a new
                        // mapping, and the wallet call is skipped.
                        if (!CheckWalletEncryptedCode())
                        {
                            if (IsCreationProcess)
                                CurrentStep = PasswordStep.FirstInput;
                            else
                                CurrentStep = PasswordStep.OldInput;
                            _keyboardMapping = _paiementMobileService.GetKeyboardMapping();
                            return;
                        }
                        // Not awaited; KeyEntered returns while the service call and navigation
                        // run.
                        CreateWallet().FireAndForget();
                        break;
                }
            }
        }

        /// <summary>
        /// Checks the old PIN by asking the service to change it to itself. A null response or a
        /// BadPin failure gives false; success or any other failure gives true, so a network-type
        /// failure lets the user go on to the new PIN.
        /// </summary>
        async Task<bool> CheckOldPassword()
        {
            SdkResponse response = await _paiementMobileService.ChangePinCode(_oldPin.ToList(), _oldPin.ToList(), _keyboardMapping);
            if (response == null)
            {
                return false;
            }
            if (response.IsSuccess())
            {
                return true;
            }
            else
            {
                if (response.GetFailure() == Failure.BadPin)
                    return false;
                else
                    return true;
            }
        }


        /// <summary>
        /// Byte comparison only matches equal digits because the first and confirmation entries
        /// share one mapping, which is replaced only on failure paths.
        /// </summary>
        public bool CheckWalletEncryptedCode()
        {
            if (_encodedPin.Length != _firstPin.Length)
                return false;
            for (int i = 0; i < _encodedPin.Length; i++)
            {
                if (_encodedPin[i] != _firstPin[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the counter moves back; the old byte stays in the buffer until the next key
        /// overwrites it.
        /// </summary>
        void ErasePassword()
        {
            if (StepPass > 0)
                StepPass--;
        }

        void ResetPin()
        {
            _firstPin = null;
            _encodedPin = null;
            _keyboardMapping = null;
        }

        async Task CreateWallet()
        {
            // Without internet access an error is shown and the flow returns to the first new-PIN
            // step, keeping the stored bytes.
            if(Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_Bandeau_PasInternet);
                CurrentStep = PasswordStep.FirstInput;
                return;
            }
            if (IsCreationProcess)
            {
                try
                {

                    IsLoading = true;
                    // The service gets the encoded confirmation bytes and the mapping that
                    // produced them, not the plain digits.
                    bool walletCreated = await _paiementMobileService.CreateWallet(_encodedPin.ToList(), _keyboardMapping);

                    if (!walletCreated)
                    {
                        CurrentStep = PasswordStep.FirstInput;
                        return;
                    }

                    _firstPin = null;
                    _encodedPin = null;
                    _keyboardMapping = null;

                    // The card list page is pushed with its modal-pop flag set to "True".
                    PaymentCardListViewModel viewModel = new PaymentCardListViewModel();
                    viewModel.AddParameter(nameof(PaymentCardListViewModel.IsPopModalNeededKey), bool.TrueString);
                    await NavigationService.Push(viewModel);
                }
                finally
                {
                    // Runs after the early return too, so the loading indicator is always cleared
                    // on the UI thread.
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                }
            }
            else
            {
                try
                {
                    IsLoading = true;
                    // Sends the verified old PIN and the confirmed new PIN, both encoded with the
                    // current mapping.
                    SdkResponse response = await _paiementMobileService.ChangePinCode(_oldPin.ToList(), _encodedPin.ToList(), _keyboardMapping);
                    if (!response.IsSuccess())
                    {
                        // Any unsuccessful answer sends the user back to entering the old PIN.
                        CurrentStep = PasswordStep.OldInput;
                        return;
                    }
                    //Net du code PIN
                    _firstPin = null;
                    _encodedPin = null;
                    _keyboardMapping = null;
                    _oldPin = null;

                    // After a successful change the buffers are cleared and the page is popped,
                    // returning to the previous screen.
                    await NavigationService.PopBackInNavigationPage();
                }
                finally
                {
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                }
            }
        }
    }
}
