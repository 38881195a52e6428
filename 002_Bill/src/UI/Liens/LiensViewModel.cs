/*
 * Loads partner entries through the cache service, keeps only those typed "SITE" and exposes them
 * as Sites for binding; choosing one opens its URL outside the app. The base class is set to load
 * from cache and then from the server, using the two overrides. Both overrides share LoadAsync,
 * which differs only in reading the cache or fetching. Refresh reuses that loader and asks for
 * server data only when the network is connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Partenaire;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.ViewModels;
using PCLStorage;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.Liens
{
    public class LiensViewModel : ViewModelCacheAware
    {
        public Command RefreshCommand => new Command(async () => await Refresh());

        public Command OpenSiteAppCommand => new Command<Partenaire>(OpenURL);

        private List<Partenaire> _sites = new List<Partenaire>();
        public List<Partenaire> Sites
        {
            get => _sites;
            set => Set(() => Sites, ref _sites, value);
        }

        public LiensViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.SitesAndApps, TrackView.None)
        {
        }

        public override Task<bool> LoadDataFromCache() => LoadAsync();

        public override Task<bool> LoadDataFromServer() => LoadAsync(forceServerData: true);

        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            var service = DependencyService.Get<CRCCacheService>();

            List<ListePartenaires> mobileApps;

            if (!forceServerData)
            {
                mobileApps = await service.Get<List<Bill.Models.Partenaire.ListePartenaires>>(ServiceDescriptor.LISTE_PARTENAIRES, ViewModelCancellationToken, true);
            }
            else
            {
                mobileApps = await service.FetchAsync<List<Bill.Models.Partenaire.ListePartenaires>>(ServiceDescriptor.LISTE_PARTENAIRES, ViewModelCancellationToken, forceUpdate: false, throwsOnServerException: false);
            }


            // A null result returns false and leaves the previous Sites list unchanged.
            if (mobileApps == null)
            {
                return false;
            }
            else
            {
                var sites = new List<Partenaire>();
                // Flattens every partner list into one, in list order; for example, two lists
                // holding 3 and 2 SITE entries give 5 sites.
                sites.AddRange(mobileApps.SelectMany(appList => appList.Partenaires.Where(p => p.Type == "SITE")));
                Sites = sites;
                return true;
            }
        }

        private void OpenURL(Partenaire partenaire)
        {
            Launcher.OpenAsync(new Uri(partenaire.SiteURL));
        }

        private async Task Refresh()
        {
            Device.BeginInvokeOnMainThread(() => IsRefreshing = true);

            // When offline, IsNetworkConnected is false, so the refresh reads the cache instead of
            // fetching.
            await LoadAsync(IsNetworkConnected);

            Device.BeginInvokeOnMainThread(() => IsRefreshing = false);
        }
    }
}
