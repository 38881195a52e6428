/*
 * Backs a screen with two routes for a fidelity card: entering an existing card or creating a new
 * one, each opened as a modal page. It can also close its own modal. On appearing it warns through
 * the messenger when the network is down, but the commands themselves do not check connectivity.
 */
using System.Threading.Tasks;
using Bill.Core;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools;
using static Bill.Tools.Messages.Msg;
using Bill.UI.CreationFid;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Compte
{
    public class RegisterFidelityCardViewModel : ViewModelExtended
    {
        /// <summary>
        /// Expression-bodied, so each read of the property builds a new Command instead of reusing
        /// one.
        /// </summary>
        public Command CloseRegistrationCmd => new Command(CloseRegistration);

        public CommandAsync AddFidelityCardCmd => new CommandAsync(AddFidelityCard);

        public CommandAsync CreateCardCmd => new CommandAsync(CreateFidelityCard);

        public RegisterFidelityCardViewModel() : base(StatisticsInfo.Modules.Account, TrackView.None)
        {
        }
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Only a warning is broadcast, and navigation stays available while offline.
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(
                    DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
        }
        /// <summary>
        /// The navigation task is returned directly, so the async command waits for the modal push.
        /// </summary>
        private Task AddFidelityCard()
        {
            return NavigationService.PushModal<FillFidelityCardViewModel>(true, true);
        }
        private Task CreateFidelityCard()
        {
            return NavigationService.PushModal<UserInformationStepViewModel>(true, true);
        }
        private void CloseRegistration()
        {
            NavigationService.PopModal(false, true, null);
        }
    }
}
