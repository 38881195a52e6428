/*
 * Shows the sub-sections of one section picked by the "id" parameter, with that section's name and
 * header image, and opens a product list when a sub-section is chosen. The base class is set to
 * load from cache first and then from the server. Both loads run LoadAsync, which finds the
 * section in the fetched list. It replaces SousUniversList only when the new list differs, so a
 * second load with the same data leaves the view untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Prospectus.Rayons;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Extensions;
using Bill.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.Prospectus.Rayons
{
    public class SousRayonsListViewModel : ViewModelCacheAware
    {
        internal const string RayonIdKey = "id";

        private string _name;
        private List<ISousRayon> _sousUniversList;
        private ISousRayon _selectedSousUnivers;
        private string _urlHeaderImage;

        public List<ISousRayon> SousUniversList
        {
            get { return _sousUniversList; }
            set { Set(() => SousUniversList, ref _sousUniversList, value); }
        }

        public string Name
        {
            get { return _name; }
            set { Set(() => Name, ref _name, value); }
        }
        
        public string UrlHeaderImage
        {
            get { return _urlHeaderImage; }
            set { Set(() => UrlHeaderImage, ref _urlHeaderImage, value); }
        }

        /// <summary>
        /// A new Command is built each time this property is read.
        /// </summary>
        public Command<ISousRayon> ShowProduitsSousUniversCommand => new Command<ISousRayon>(ShowProduitsSousUnivers);

        public SousRayonsListViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Promotions, TrackView.None)
        {

        }

        /// <summary>
        /// Returns true only when it replaced the list with a non-empty one, or, on an exception,
        /// when the list already shown has items. A missing "id" parameter or an unchanged list
        /// returns false.
        /// </summary>
        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            var universParameter = Parameters.FirstOrDefault(parameter => parameter.Key == RayonIdKey);
            if (universParameter == null) return false;

            try
            {
                var listRayons = await RayonsManager.FetchAsync(ViewModelCancellationToken, forceServerData);
                // Ids are compared as strings with the parameter value, so id 12 matches "12".
                var rayon = listRayons?.Where(u => u.Id.ToString() == universParameter.Value).FirstOrDefault();
                if (rayon != null)
                {
                    Name = rayon.Nom;
                    UrlHeaderImage = rayon.UrlHeaderImage;
                }
                var sousUniversList = rayon?.SousUnivers.ToList();
                // The no-data flag reads the list shown after this load: the fetched one, or the
                // one already shown when the fetch found none.
                var shownList = sousUniversList ?? SousUniversList;
                NoConnectionNoData = !IsNetworkConnected && (shownList == null || !shownList.Any());
                
                if (sousUniversList == null || (SousUniversList != null && SousUniversList.IsEqualWith(sousUniversList)))
                    return false;

                SousUniversList = sousUniversList;
                return SousUniversList.Any();
            }
            catch
            {
                return SousUniversList != null && SousUniversList.Any();
            }
        }

        private void ShowProduitsSousUnivers(ISousRayon sousUnivers)
        {
            if (sousUnivers == null)
                return;

            var produitsListPage = new ProduitsListViewModel();
            // The section id comes from the first parameter, not from a lookup by RayonIdKey.
            produitsListPage.AddParameter("rayonid", Parameters.First().Value);
            produitsListPage.AddParameter("sousrayonid", sousUnivers.Id.ToString());

            NavigationService.PushViewFromTabControl(produitsListPage);
        }

        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync(false);
        }

        /// <summary>
        /// The true argument becomes forceServerData, which is passed on to
        /// RayonsManager.FetchAsync.
        /// </summary>
        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }
    }
}
