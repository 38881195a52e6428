/*
 * Backs a popin whose behaviour depends on CurrentStatus. Validation closes the popin and opens
 * EmailMandatoryViewModel as a modal, passing CurrentStatus along. Cancel with a Blocked status
 * removes the card, clears services and records "PCEStepFinal" in the cache. With any other status
 * it records "PCEStep2". In both cases it then closes the popin.
 */
using System.Threading.Tasks;
using Bill.Core;
using Bill.Models.Compte;
using static Bill.Models.Home.PCEStatusInformations;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Forms;

namespace Bill.UI.PCE
{
    public class EmailIncitationPopinViewModel : ViewModelExtended
    {
        PCEStatus _currentStatus;

        public PCEStatus CurrentStatus
        {
            get => _currentStatus;
            set => Set(() => CurrentStatus, ref _currentStatus, value);
        }

        /// <summary>
        /// Expression-bodied, so each read of these properties builds a new CommandAsync instance.
        /// </summary>
        public CommandAsync ValidationCommand => new CommandAsync(Validation);
        public CommandAsync CancelCommand => new CommandAsync(Cancel);

        public EmailIncitationPopinViewModel() : base(StatisticsInfo.Modules.None, TrackView.None)
        {

        }

        private async Task Cancel()
        {
            if (CurrentStatus == PCEStatus.Blocked)
            {
                try
                {
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = true);

                    var payload = new RemoveFidelityCardPayload { Referentials = ReferentialList.RefreshReferentialsForLogout() };
                    await DependencyService.Get<HttpService>().Post<RemoveFidelityCardResponse>(ServiceDescriptor.MON_COMPTE_SUPPRIMER_CARTE, payload);
                    await App.AppContext.ClearServicesOnLogoutAsync();
                }
                finally
                {
                    // Runs in finally, so the flag is stored even when the post or the clearing
                    // throws. The exception then still propagates, and PopPopin below is not
                    // reached.
                    CacheService.Current.AddValueString("PCEStepFinal", true);
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                }
            }
            else
            {
                CacheService.Current.AddValueString("PCEStep2", true);
            }

            NavigationService.PopPopin();
        }

        private Task Validation()
        {
            NavigationService.PopPopin();
            var vm = new EmailMandatoryViewModel()
            {
                CurrentStatus = CurrentStatus
            };

            return NavigationService.PushModal(vm);
        }
    }
}
