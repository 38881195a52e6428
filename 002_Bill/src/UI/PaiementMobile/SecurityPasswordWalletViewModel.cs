/*
 * Collects a four-digit wallet PIN on a keypad whose digits are shuffled each time the page
 * appears. Each press converts the digit through the keyboard mapping from the service into a
 * byte, which is stored at position StepPass. After the fourth byte, the encoded PIN and the
 * mapping go to OnPinResponse, together with callbacks for success and failure.
 */
using Bill.Extensions;
using Bill.Helpers;
using Bill.Services.PaiementMobile;
using static Bill.Tools.Messages.Msg;
using VelraDor.Model;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile
{
    public class SecurityPasswordWalletViewModel : PaymentViewModelBase
    {
        public Action<PaiementMobileAuthenticationResult> OnPinResponse { get; set; }

        /// <summary>
        /// Sets both the size of the encoded buffer and the point at which the PIN is submitted.
        /// </summary>
        private const int PasswordLength = 4;
        public List<int> KeyboardNumbers
        {
            get { return _keyboardNumbers; }
            set { Set(() => KeyboardNumbers, ref _keyboardNumbers, value); }
        }
        public int StepPass
        {
            get { return _stepPass; }
            set { Set(() => StepPass, ref _stepPass, value); }
        }

        private List<int> _keyboardNumbers;
        private List<byte> _keyboardMapping;
        /// <summary>
        /// The buffer is reused: erasing or resetting only moves StepPass, and later presses
        /// overwrite the old bytes.
        /// </summary>
        private byte[] _encodedPin = new byte[PasswordLength];

        private int _stepPass;

        public Command<int> KeyEnteredCommand => new Command<int>(async (key) => { KeyEntered(key); });
        public Command EraseCommand => new Command(ErasePassword);

        public override void OnAppearing()
        {
            base.OnAppearing();

            CreateRandomKeyboard();
            Load();
        }

        private void Load()
        {
            if (!IsNetworkConnected)
            {
                NoConnectionNoData = true;
                // When offline, a warning is shown, but the keyboard mapping is still loaded.
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
            else
            {
                NoConnectionNoData = false;
            }

            _keyboardMapping = _paiementMobileService.GetKeyboardMapping();

            Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
        }

        private void CreateRandomKeyboard()
        {
            int[] keyboardArray = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // The shuffled order is what the keypad displays; it is rebuilt on every appearance.
            KeyboardNumbers = keyboardArray.Shuffle().ToList();
        }

        private async Task KeyEntered(int digitEntered)
        {
            // Presses after the fourth digit are ignored until StepPass is lowered again.
            if (StepPass >= _encodedPin.Length)
            {
                return;
            }

            // The digit is used as an index into the mapping. For example, pressing 7 stores
            // _keyboardMapping[7] at position StepPass, so the mapping needs entries for indices 0
            // to 9.
            _encodedPin[StepPass] = _keyboardMapping[int.Parse(digitEntered.ToString())];
            StepPass++;

            if (StepPass == PasswordLength)
            {
                // There is a 200 ms pause after the last digit, before the response callback runs.
                await Task.Delay(200);
                OnPinResponse(new PaiementMobileAuthenticationResult
                {
                    EncodedPin = _encodedPin.ToList(),
                    Mapping = _keyboardMapping,
                    ActionOnSuccess = () => NavigationService.PopModal(),
                    ActionOnError = ManageErrors
                });
            }
        }

        private void ManageErrors(Failure failure)
        {
            switch (failure)
            {
                case Failure.WalletBlocked:
                case Failure.WalletDeleted:
                    var error = PaiementMobileService.GetMessageFailure(failure);
                    MessageHelper.DisplayError(error.Title, error.Message);
                    // This sets the shared static flag, so later base OnAppearing calls are
                    // skipped; nothing in this class sets it back to false.
                    PreventCallOnAppearing = true;
                    NavigationService.PopModal(clearPopupStack: true);
                    break;
                case Failure.SystemError:
                case Failure.AuthenticationFailureTrial1:
                case Failure.AuthenticationFailureTrial2:
                case Failure.NetworkError:
                    // For failures that allow a retry, StepPass goes back to zero so the next four
                    // presses overwrite the buffer and submit again.
                    StepPass = 0;
                    break;
                default:
                    NavigationService.PopModal();
                    break;
            }
        }

        private void ErasePassword()
        {
            // At zero, erasing does nothing.
            if (StepPass > 0)
            {
                StepPass--;
            }
        }
    }
}
