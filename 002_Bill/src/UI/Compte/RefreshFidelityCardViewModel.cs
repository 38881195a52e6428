/*
 * View model for a modal that re-enrolls a fidelity card. The user types a four-character
 * password. The registration override sends that password and the known card number to the
 * inherited enrollment routine. On success it saves the number and returns the user to the home
 * tab. CloseAndGoToHomeCommand takes the same exit without enrolling, so ActionForLeavingView,
 * FidelityCardNumber and FirstName must be set before use.
 */
using Bill.Controls;
using Bill.UI.TabControl;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.Compte
{
    public class RefreshFidelityCardViewModel : EnrollFidelityViewModelBase
    {
        #region commands

        /// <summary>
        /// Invoked without a null check on every exit, so leaving with it unset throws.
        /// </summary>
        public Action ActionForLeavingView;

        public Command CloseAndGoToHomeCommand => new Command(CloseAndGoToHome);
        #endregion

        #region Properties

        string _fidelityCardPassword;

        public string FidelityCardPassword
        {
            get { return _fidelityCardPassword; }
            set
            {
                Set(() => FidelityCardPassword, ref _fidelityCardPassword, value);
                // Enables validation only for exactly four characters: "123" or null disables it,
                // "1234" enables it, and "12345" disables it again.
                if (FidelityCardPassword != null && FidelityCardPassword.Length == 4)
                    IsValidButtonEnable = true;
                else
                    IsValidButtonEnable = false;
            }
        }
        
        string _firstNameFormatted;
        public string FirstNameFormatted
        {
            get { return _firstNameFormatted; }
            set { Set(() => FirstNameFormatted, ref _firstNameFormatted, value); }
        }

        public string FidelityCardNumber { get; internal set; }

        public string FirstName { get; internal set; }
        #endregion

        public RefreshFidelityCardViewModel()
        {
            IsLoaded = true;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page appears, validation starts disabled and the change is announced,
            // whatever password the field still holds.
            IsValidButtonEnable = false;
            this.RaisePropertyChanged("IsValidButtonEnable");

            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }

            // "Marie" becomes "Marie,"; a null FirstName yields ",".
            FirstNameFormatted = FirstName + ",";
        }

        /// <summary>
        /// Appel de l'enrolement de la carte fidélité
        /// </summary>
        protected override async Task CallFidelityCardRegistration()
        {
            // The callback receives the enrollment outcome; on failure nothing is stored and the
            // modal stays open.
            await ProcessFidelityCardRegistration(FidelityCardNumber, FidelityCardPassword, async (enrollIsSuccess) =>
            {
                if (enrollIsSuccess)
                {
                    await App.AppContext.SetFidelityCardNumberAsync(FidelityCardNumber);
                    CallActionAndGoToHome();
                }
            });
        }

        void CloseAndGoToHome()
        {
            CallActionAndGoToHome();
        }

        void CallActionAndGoToHome()
        {
            // The caller's action runs first. Then the home tab is announced and shown, and the
            // modal and popin are closed.
            ActionForLeavingView();

            Messenger.Default.Send<CurrentTabPageChangedMsg>(new CurrentTabPageChangedMsg { Tab = Tabs.Accueil});
            NavigationService.ReplaceViewFromTabControl(Tabs.Accueil);
            NavigationService.PopModal();
            NavigationService.PopPopin();
        }
    }
}
