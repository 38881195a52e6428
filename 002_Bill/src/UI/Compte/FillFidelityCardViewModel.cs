/*
 * Backs a modal where the user gives a loyalty card number, typed or filled from an EAN-13 barcode
 * scan, plus a password. Each of the two property setters recomputes IsValidButtonEnable, so the
 * validate button turns on only when both values have the required lengths. Scanning opens a scan
 * popup with this instance as its IScanListener, and the popup reports back through GotScanResult.
 * The password-completed command passes both values to the base class registration. On success it
 * stores the number, closes the modal and raises RegisterFidAndAnimationFinish.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bill.Controls;
using Bill.Core;
using Bill.Data;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.Scan;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
namespace Bill.UI.Compte
{
    public class FillFidelityCardViewModel : EnrollFidelityViewModelBase, IScanListener
    {
        private string _fidelityCardNumber;
        private string _fidelityCardPassword;
        public bool ShowCardPart { get; set; } = true;

        #region Event

        /// <summary>
        /// Being static, this event is shared by every instance, and handlers get the raising view
        /// model as sender.
        /// </summary>
        public static event EventHandler RegisterFidAndAnimationFinish;

        #endregion Event

        #region Command
               
        public Command CloseModalCommand
        {
            get
            {
                return new Command(CloseModal);
            }
        }

        public CommandAsync ScanFidelityCardCmd
        {
            get
            {
                return new CommandAsync(ScanFidelityCardAsync);
            }
        }

        public CommandAsync FidelityCardPasswordCompletedCmd
        {
            get
            {
                return new CommandAsync(CallFidelityCardRegistration);
            }
        }

        public CommandAsync ForgetCardCmd
        {
            get
            {
                return new CommandAsync(ForgetFidelityCard);
            }
        }
        #endregion Command
        public string FidelityCardNumber
        {
            get
            {
                return _fidelityCardNumber;
            }

            set
            {
                Set(() => FidelityCardNumber, ref _fidelityCardNumber, value);
                // Only lengths are checked, not content. For example, number "1234567890123" (13
                // characters) with password "12" keeps the button off; a password of "1234" then
                // turns it on through the other setter.
                if (_fidelityCardNumber != null && _fidelityCardNumber.Length == 13
                    && _fidelityCardPassword != null && _fidelityCardPassword.Length == 4)
                {
                    IsValidButtonEnable = true;
                }
                else
                {
                    IsValidButtonEnable = false;
                }
            }
        }

        public string FidelityCardPassword
        {
            get
            {
                return _fidelityCardPassword;
            }

            set
            {
                Set(() => FidelityCardPassword, ref _fidelityCardPassword, value);
                if (FidelityCardNumber != null && FidelityCardNumber.Length == 13
                    && FidelityCardPassword != null && FidelityCardPassword.Length == 4)
                {
                    IsValidButtonEnable = true;
                }
                else
                {
                    IsValidButtonEnable = false;
                }
            }
        }

        #region Constructor

        public FillFidelityCardViewModel()
        {
            IsLoaded = true;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The button is reset each time the page appears, and the explicit notification makes
            // the view pick up the reset.
            IsValidButtonEnable = false;
            RaisePropertyChanged(nameof(IsValidButtonEnable));

            // A missing connection only shows a warning; the page stays usable.
            if (!IsNetworkConnected)
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
        }

        #endregion Constructor

        #region Forgot card

        private Task ForgetFidelityCard()
        {
            // Opens the card creation modal directly in its forget-card view.
            return NavigationService.PushModal(new CreateFidelityCardViewModel { ShowForgetView = true }, false, true);
        }

        #endregion

        #region Scan CodeBar

        private async Task ScanFidelityCardAsync()
        {
            // Access is checked before pushing so the popup knows through CanScan whether it may
            // scan; the popup is pushed either way.
            var canAccessToScan = await ScanView.CanAccessToScan();
            // Only EAN-13 is accepted, matching the 13-character length rule on
            // FidelityCardNumber.
            await NavigationService.PushModal(new PopupScanViewModel(this, new List<string> { ZXing.BarcodeFormat.EAN_13.ToString() }, false, false)
            {
                Tips = TextResources.Scan_ScanControle_ConseilCarte,
                CanScan = canAccessToScan
            }, false, false);
        }

        public void GotScanResult(ScanResult result)
        {

            // Popping the modal, setting the number and focusing the password entry are marshalled
            // to the main thread. Assigning the property goes through its setter, so the button
            // state is recomputed.
            Device.BeginInvokeOnMainThread(() =>
            {
                NavigationService.PopModal(false, true, null);
                FidelityCardNumber = result.BarcodeValue;
                // send message to set the focus on fidelity card password entry
                MessagingCenter.Send(this, "FocusPassword");
            });
        }

        #endregion

        private void CloseModal()
        {
            NavigationService.PopModal(false, true, null);
        }

        protected override async Task CallFidelityCardRegistration()
        {
            // The callback gets whether enrolment succeeded; nothing is done here on failure.
            await ProcessFidelityCardRegistration(FidelityCardNumber, FidelityCardPassword, async enrollIsSuccess =>
            {
                if (enrollIsSuccess)
                {
                    // The number is saved before the modal closes, so it is stored by the time
                    // listeners are notified.
                    await App.AppContext.SetFidelityCardNumberAsync(FidelityCardNumber);

                    ThreadHelper.InvokeOnUIThread(() =>
                        {
                            NavigationService.PopModal(true, true, () =>
                            {
                                // Raising the event in the pop completion callback means listeners
                                // run only after the closing animation ends.
                                RegisterFidAndAnimationFinish?.Invoke(this, EventArgs.Empty);
                            });
                        }
                    );

                }
            });
        }
    }
}
