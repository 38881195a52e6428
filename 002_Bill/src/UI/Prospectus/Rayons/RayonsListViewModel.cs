/*
 * Loads rayons through RayonsManager, from cache and then from the server as the base loading mode
 * sets, into a bindable list; selecting one opens a SousRayonsListViewModel for it. The cache
 * result is kept so a matching server result leaves the list untouched.
 */
using Bill.Models.Prospectus.Rayons;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using Bill.Core.Collections;
using Bill.Extensions;
using Bill.Services;
using Bill.ViewModels;

namespace Bill.UI.Prospectus.Rayons
{
    public class RayonsListViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Last cache result, compared with server data; only the cache path sets it.
        /// </summary>
        private IRayon[] _oldRayons;
        private IRayon _selectedRayon;
        #region Norlavex
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Clearing the selection lets the same rayon be picked again after returning, because
            // Set only reports a change.
            SelectedRayon = null;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
        }
        #endregion
        public RayonsListViewModel() : base(LoadingMode.LoadFromCacheThenServer, Services.Statistics.StatisticsInfo.Modules.Promotions, NorlavexService.TrackView.Prospectus)
        { }


        #region Properties

        /// <summary>
        /// Computed, so LoadAsync raises its change by hand; an empty list while offline sets
        /// NoConnectionNoData instead.
        /// </summary>
        public bool NoData => IsLoaded && !RayonsList.Any() && IsNetworkConnected;

        public ObservableRangeCollection<RayonsManager.InnerRayon> RayonsList { get; set; }
            = new ObservableRangeCollection<RayonsManager.InnerRayon>();

        public IRayon SelectedRayon
        {
            get => _selectedRayon;
            set
            {
                // Setting null, as OnAppearing does, updates the value without navigating.
                if (Set(() => SelectedRayon, ref _selectedRayon, value) && value != null)
                {
                    ShowRayon(value);
                }
            }
        }

        #endregion

        #region Overrides

        public override async Task<bool> LoadDataFromCache() => await LoadAsync(false);
        public override async Task<bool> LoadDataFromServer() => await LoadAsync(true);

        #endregion

        #region Methodes

        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            var rayonData = await RayonsManager.FetchAsync(ViewModelCancellationToken, forceServerData);

            if (forceServerData)
            {
                // A null server result, or one equal to the cached one, returns false and keeps
                // the current list.
                if (rayonData == null || _oldRayons != null && _oldRayons.IsEqualWith(rayonData))
                {
                    return false;
                }
            }
            else
            {
                if (rayonData == null)
                {
                    return false;
                }

                _oldRayons = rayonData;
            }

            // OfType drops any item that is not an InnerRayon.
            RayonsList.ReplaceRange(rayonData.OfType<RayonsManager.InnerRayon>());
            IsLoaded = true;

            RaisePropertyChanged(() => NoData);
            NoConnectionNoData = RayonsList.Count() == 0 && !IsNetworkConnected;
            return RayonsList.Any();
        }

        private void ShowRayon(IRayon rayon)
        {
            var vm = new SousRayonsListViewModel();

            // The sub-list receives the rayon id as a string parameter.
            vm.AddParameter("id", rayon.Id.ToString());

            NavigationService.PushViewFromTabControl(vm);
        }
        #endregion
    }
}
