/*
 * Builds a flat list of market categories and products for the selection screen, starting the load
 * from the constructor and reading the market through the cache service. LoadAsync turns each
 * offer into a category header followed by that offer's products, flags the last product of each
 * group, then publishes the list. It sets the presence flag and the empty-state message on the UI
 * thread. Choosing a product pushes a detail view, and refresh is handed to the parent view model.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using Bill.Data;
using Bill.Models.Marche;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.Marche.LaSelection;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Bill.UI.Marche.LaSelection
{
    public class MarcheSelectionViewModel : ViewModelExtended
    {
        private bool marketDataPresent;
        public Command RefreshCommand => new Command(RefreshData);
        public bool MarketDataPresent
        {
            get => marketDataPresent;
            set => Set(() => MarketDataPresent, ref marketDataPresent, value);
        }

        private string noDataMessage;

        /// <summary>
        /// Holds MarcheSelectionCategory headers mixed with the offer products, so consumers must
        /// check the type of each item.
        /// </summary>
        private List<object> _productList;
        public List<object> ProductList
        {
            get => _productList;
            set => Set(() => ProductList, ref _productList, value);
        }

        public string NoDataMessage
        {
            get => noDataMessage;
            set => Set(() => NoDataMessage, ref noDataMessage, value);
        }

        private MarcheMainViewModel _parentViewModel;
        public MarcheSelectionViewModel(MarcheMainViewModel parentViewModel) : base(
            StatisticsInfo.Modules.Market, TrackView.None)
        {
            _parentViewModel = parentViewModel;
            MarketDataPresent = false;
            // The constructor returns before any data arrives, and MarketDataPresent stays false
            // until the finally block runs.
            LoadAsync().FireAndForget();
        }

        public async Task LoadAsync()
        {
            // The flags are set through the UI thread because this method may continue on another
            // thread after an await.
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsLoaded = false;
                IsLoading = true;
            });

            try
            {
                Bill.Models.Marche.Marche market =
                    await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Bill.Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, ViewModelCancellationToken);
                // A null market leaves ProductList at its previous value, and the finally block
                // still judges presence from it.
                if (market != null)
                {
                    List<object> listOfProducts = new List<object>();

                    foreach (Offre offre in market.Offers)
                    {
                        MarcheSelectionCategory category = new MarcheSelectionCategory
                        {
                            CategorieName = offre.CategorieName,
                            CategorieImageUrl = offre.UrlPicture,
                            CategorieImageIcon = offre.UrlIcone,
                        };
                        listOfProducts.Add(category);
                        listOfProducts.AddRange(offre.CategorieProducts);

                        // Last() is the most recently added item, so an offer with products A and
                        // B gives [header, A, B] and marks B. An offer with no products ends on
                        // its header, so nothing is flagged.
                        if (listOfProducts.Last() is Produit lastProduct)
                        {
                            lastProduct.IsLastItem = true;
                        }
                    }
                    ProductList = listOfProducts;
                }
            }
            finally
            {
                // This runs even when the fetch throws, so the loading flags are always reset.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;

                    MarketDataPresent = ProductList != null && ProductList.Count > 0;
                    if (!MarketDataPresent)
                    {
                        NoDataMessage = TextResources.Marche_Selection_PasOffre;
                    }
                });
            }
        }

        Produit _selectedItem;
        public Produit SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Set returns true only on a change. Navigating and then resetting to null lets
                // the same product be chosen again, and the nested null assignment skips
                // navigation.
                if (Set(() => SelectedItem, ref _selectedItem, value) && value != null)
                {
                    GoToInformationPage(value);
                    SelectedItem = null;
                }

            }
        }
        private void RefreshData()
        {
            // IsRefreshing is cleared as soon as Execute returns.
            _parentViewModel.RefreshCommand.Execute(null);
            ThreadHelper.InvokeOnUIThread(() => IsRefreshing = false);
        }

        public void GoToInformationPage(Produit product)
        {
            MarcheDetailViewModel viewModel = new MarcheDetailViewModel();
            viewModel.AddParameter("id", product.ProductUniqueId.ToString());
            NavigationService.PushViewFromTabControl(viewModel);
        }

    }

}
