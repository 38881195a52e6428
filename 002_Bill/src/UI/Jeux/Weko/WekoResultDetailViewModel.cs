/*
 * Loads one Weko history detail when its page appears and exposes it for binding. The id comes
 * from the navigation parameters and is fetched through the CRC cache service. IsLoading is raised
 * around the fetch, and IsLoaded is set only when a result arrives. When the page disappears, a
 * winning event is tagged if the loaded detail reports a win.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Services;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services.Http;
using Xamarin.Forms;
using Bill.Services.Statistics;
using Bill.UI.Compte.BonAchat;

namespace Bill.UI.Jeux.Weko
{
    public class WekoResultDetailViewModel : ViewModelExtended
    {
        /// <summary>
        /// Key looked up in Parameters; its value must parse as an int, or nothing loads.
        /// </summary>
        internal const string WekoResultIdKey = "id";

        private bool displayAllVouchersLink;
        public Command GoToAllVouchersCommand => new Command(GoToAllVouchers);
        private WekoHistoryDetail _detail;
        public WekoHistoryDetail Detail
        {
            get => _detail;
            set => Set(() => Detail, ref _detail, value);
        }

        public bool DisplayAllVouchersLink
        {
            get => displayAllVouchersLink;
            set => Set(() => DisplayAllVouchersLink, ref displayAllVouchersLink, value);
        }

        public WekoResultDetailViewModel() : base(StatisticsInfo.Modules.Weko, NorlavexService.TrackView.None)
        {
        }

        private void GoToAllVouchers()
        {
            NavigationService.PushViewFromTabControl<AllCouponsVoucherViewModel>();
        }

        public override Task OnAppearingAsync()
        {
            return LoadAsync();
        }

        async Task LoadAsync()
        {
            try
            {
                IsLoading = true;
                var parameter = Parameters.FirstOrDefault(p => p.Key == WekoResultIdKey);
                // A missing or non-numeric id ends the load silently; finally still clears
                // IsLoading and IsLoaded keeps its previous value.
                if (parameter == null || !int.TryParse(parameter.Value, out int id))
                    return;

                var payload = new WekoHistoryDetailPayload { Id = id };
                // The id doubles as the cache key text, so id 42 is looked up as "42".
                var descriptor = new ServiceDescriptor(ServiceDescriptor.GET_WEKOHISTORYDETAIL, id.ToString(), payload);
                var result = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<WekoHistoryDetail>(descriptor, ViewModelCancellationToken, false, false);
                if (result == null)
                {
                    // A null result sets NoConnectionNoData only when offline; an online failure
                    // leaves it false.
                    NoConnectionNoData = !IsNetworkConnected;
                    return;
                }

                Detail = result;
                DisplayAllVouchersLink = Detail.VouchersDistributed;

                IsLoaded = true;
            }
            finally
            {
                IsLoading = false;
            }
        }


        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Detail stays null if the page closes before a successful load, so no event is tagged
            // then.
            if (Detail != null && Detail.HasWin)
                DependencyService.Get<NorlavexService>().TagEvent(NorlavexService.TrackEvent.WekoGagnant);
        }
    }
}
