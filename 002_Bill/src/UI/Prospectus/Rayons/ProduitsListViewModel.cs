/*
 * Shows the products of one sub-category inside one category, both chosen by navigation
 * parameters. Cache and server loads both run through LoadAsync, which fetches the category tree,
 * matches the category and then the sub-category by id, sets the header, fetches that
 * sub-category's products and updates the bound Products collection. Commands open a product
 * detail view or add a product to the memo list.
 */
using Bill.Core.Collections;
using Bill.Extensions;
using Bill.Models.InfoProduit;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.InfoProduit;
using Bill.ViewModels;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Prospectus.Rayons
{
    public class ProduitsListViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Both keys must be present in Parameters, or LoadAsync returns false without fetching
        /// anything.
        /// </summary>
        internal const string ProduitsUniversIdKey = "rayonid";
        internal const string ProduitsSousUniversIdKey = "sousrayonid";

        string _name;
        public string Name { get => _name; set => Set(() => Name, ref _name, value); }

        string _count;
        public string Count { get => _count; set => Set(() => Count, ref _count, value); }

        public ObservableRangeCollection<Models.Prospectus.Rayons.IProduit> Products { get; set; } = new ObservableRangeCollection<Models.Prospectus.Rayons.IProduit>();

        bool _noData;
        public bool NoData { get => _noData; set => Set(() => NoData, ref _noData, value); }

        public ProduitsListViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Promotions, TrackView.None) { }

        public override Task<bool> LoadDataFromCache() => LoadAsync(false);
        public override Task<bool> LoadDataFromServer() => LoadAsync(true);

        async Task<bool> LoadAsync(bool forceServerData = false)
        {
            try
            {
                var universIdParameter = Parameters.FirstOrDefault(parameter => parameter.Key == ProduitsUniversIdKey);
                var sousUniversIdParameter = Parameters.FirstOrDefault(parameter => parameter.Key == ProduitsSousUniversIdKey);

                if (universIdParameter == null || sousUniversIdParameter == null) return false;

                var rayons = await Models.Prospectus.Rayons.RayonsManager.FetchAsync(ViewModelCancellationToken, forceServerData);
                // Ids are compared as strings, so a parameter value must equal the id's ToString
                // form exactly: id 12 matches "12" but not "012".
                var univers = rayons?.Where(u => u.Id.ToString() == universIdParameter.Value).FirstOrDefault();
                var sousUnivers = univers?.SousUnivers;

                var selectedSousUnivers = sousUnivers?.FirstOrDefault(sousUniver => sousUniver.Id.ToString() == sousUniversIdParameter.Value);

                if (selectedSousUnivers == null) return false;

                // Name and Count are set before the product fetch, so the header fills in even if
                // that fetch fails.
                Name = selectedSousUnivers.Nom;
                Count = selectedSousUnivers.NbProduits;

                await selectedSousUnivers.FetchAsync(ViewModelCancellationToken, forceServerData);

                if (selectedSousUnivers.Produits != null)
                {
                    // The collection is replaced only when IsEqualWith reports a difference, so an
                    // unchanged list does not trigger a UI refresh.
                    if (!Products.ToList().IsEqualWith(selectedSousUnivers.Produits.ToList()))
                        Products.ReplaceRange(selectedSousUnivers.Produits);
                }

                // True only when at least one product is shown, including products kept from an
                // earlier load.
                return Products.Any();
            }
            finally
            {
                // Runs even after an early return or an exception. NoData changes only on server
                // loads, and stays false while offline so an empty list is not reported as no
                // data.
                if (forceServerData)
                    NoData = !Products.Any() && IsNetworkConnected;
            }
        }

        /// <summary>
        /// Each read of the property builds a new Command instance.
        /// </summary>
        public Command<Models.Prospectus.Rayons.IProduit> GoToProduitCommand => new Command<Models.Prospectus.Rayons.IProduit>(GoToProduit);

        void GoToProduit(Models.Prospectus.Rayons.IProduit product)
        {
            // A null product is ignored and no navigation happens.
            if (product != null)
            {
                var infoProduitViewmodel = new InfoProduitViewModel() { HasBackButton = true, HasScanButton = false };
                infoProduitViewmodel.AddParameter("ecranorigine", InfoProduitTagOrigin.Promotions.ToString());
                infoProduitViewmodel.AddParameter("promotionproduitid", product.Id.ToString());
                NavigationService.PushViewFromTabControl(infoProduitViewmodel);
            }
        }

        /// <summary>
        /// The add runs in the background, so the command returns before the memo is updated.
        /// </summary>
        public Command<Models.Prospectus.Rayons.IProduit> AddProduitToMemoCommand => new Command<Models.Prospectus.Rayons.IProduit>((produit) =>
                                                                                                        AddToMemoAsync(produit).FireAndForget());

        private async Task AddToMemoAsync(Models.Prospectus.Rayons.IProduit produit)
        {
            var metadonnees = new Models.Liste.ExpMemoMetadata("Prospectus", produit.Id, produit.CatalogExpirationDate, App.AppContext.CurrentMagasin.Name);
            await Models.Liste.ListeMemoManager.Shared.AddAsync(
                produit.Designation,
                null,
                produit.Id,
                metadonnees
                );
            // The flag is set only after AddAsync completes without throwing.
            produit.AddedToMemo = true;
        }
    }
}
