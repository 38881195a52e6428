/*
 * Loads the market catalogue through the cached service and flattens every offer's products into
 * one carousel list. The user can then add the product at the current carousel position to the
 * memo list. OnAppearingAsync runs LoadAsync only while IsLoaded is false, and LoadAsync sets
 * IsLoaded in its finally block, so a load that returns early or throws is not retried on later
 * appearances. Navigation parameters decide whether to force a fresh download and which product
 * the carousel opens on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Models.Liste;
using Bill.Models.Marche;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.TabControl;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Marche
{
    public class MarcheDetailViewModel : ViewModelExtended
    {
        internal const String MarketProductIdKey = "id";
        internal const String FromHomeKey = "FromHome";
        private bool _addedToMemo;
        private int _carouselPosition;

        /// <summary>
        /// These expression-bodied properties build a new command object each time they are read.
        /// </summary>
        public Command ShowLabelDetailCommand => new Command<Bill.Models.Marche.Label>(ShowDetailLabel);

        public Command GoToMemoCommand => new Command(GoToMemo);

        public CommandAsync AddProductToMemoCommand => new CommandAsync(AddToMemoAsync);

        public bool AddedToMemo
        {
            get => _addedToMemo;
            set => Set(() => AddedToMemo, ref _addedToMemo, value);
        }

        public int CarouselPosition
        {
            get => _carouselPosition;
            set
            {
                // Set returns true only when the position actually changes; clearing AddedToMemo
                // then keeps the confirmation tied to the product now shown.
                if (Set(() => CarouselPosition, ref _carouselPosition, value))
                    AddedToMemo = false;
            }
        }

        public ObservableCollection<Produit> ProductList { get; set; } = new ObservableCollection<Produit>();

        public MarcheDetailViewModel() : base(StatisticsInfo.Modules.Market, NorlavexService.TrackView.None)
        {
        }

        /// <summary>
        /// Any exception or null catalogue yields false, so callers cannot tell an error from a
        /// product that is missing.
        /// </summary>
        public static async Task<bool> IsProductAvailable(int productUniqueId, CancellationToken cancellationToken)
        {
            try
            {
                var result =
                    await DependencyService.Get<CRCCacheService>()
                        .GetOrFetchAsync<Bill.Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, cancellationToken, false, true);

                if (result == null)
                    return false;

                // The product is reported available when any offer's products contain the id.
                return result.Offers.SelectMany(offer => offer.CategorieProducts)
                    .Select(product => product.ProductUniqueId)
                    .ToList()
                    .Any(productId => productId == productUniqueId);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Task OnAppearingAsync()
        {
            if (IsLoaded)
                return Task.CompletedTask;

            return LoadAsync();
        }

        public async Task LoadAsync()
        {
            try
            {
                bool forceDownloading = false;

                IsLoading = true;

                // Si la vue est appelée depuis le home et qu'on a du réseau, on force l'appel pour avoir des données fraîches
                if (Parameters.FirstOrDefault(parameter => parameter.Key == FromHomeKey) != null && IsNetworkConnected)
                    forceDownloading = true;

                // forceDownloading is true only when the FromHome parameter is present and the
                // network is connected; otherwise cached data may be served.
                var newMarche = await DependencyService.Get<CRCCacheService>()
                    .GetOrFetchAsync<Bill.Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, ViewModelCancellationToken,
                        forceDownloading, false);

                if (newMarche == null)
                    return;

                // Each product is tagged with its offer's category name and icon, then appended in
                // offer order. For example, offers holding 2 and 3 products fill indices 0 to 4,
                // and the second offer's first product lands at index 2.
                foreach (Offre offre in newMarche.Offers)
                {
                    foreach (Produit product in offre.CategorieProducts)
                    {
                        product.Category = offre.CategorieName;
                        product.CategoryIcon = offre.UrlIcone;
                        ProductList.Add(product);
                    }
                }

                ViewModelParameter productParameter = Parameters.FirstOrDefault(parameter => parameter.Key == MarketProductIdKey);
                if (productParameter != null)
                {
                    // The id parameter is matched as text against ProductUniqueId.ToString(); with
                    // no match the carousel keeps its current position.
                    Produit product = ProductList.FirstOrDefault(pr => pr.ProductUniqueId.ToString() == productParameter.Value);
                    if (product != null)
                        CarouselPosition = ProductList.IndexOf(product);
                }
            }
            finally
            {
                IsLoading = false;
                IsLoaded = true;
            }
        }

        private void ShowDetailLabel(Bill.Models.Marche.Label label)
        {
            var viewModel = new MarcheDetailLabelPopInViewModel(label);
            NavigationService.PushPopin(viewModel);
        }

        private async Task AddToMemoAsync()
        {
            // Reads the product at the carousel position and records the market label, its id, its
            // expiration date and the current store's name.
            var produitPromo = ProductList[_carouselPosition];
            var metadata = new ExpMemoMetadata("Le marché", produitPromo.ProductUniqueId, produitPromo.ExpirationDate, App.AppContext.CurrentMagasin.Name);
            // AddedToMemo is set, on the UI thread, only when AddAsync reports success.
            if (await ListeMemoManager.Shared.AddAsync(produitPromo.Text1, null, produitPromo.ProductUniqueId, metadata))
                ThreadHelper.InvokeOnUIThread(() => AddedToMemo = true);
        }
        
        private void GoToMemo()
        {
            // Broadcasts the tab change to Messenger subscribers, then swaps the tab content to
            // the memo view.
            Messenger.Default.Send(new CurrentTabPageChangedMsg { Tab = Tabs.Memo });
            NavigationService.ReplaceViewFromTabControl(Tabs.Memo);
        }
    }
}
