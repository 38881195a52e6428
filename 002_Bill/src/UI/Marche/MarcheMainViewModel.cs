/*
 * Loads the market data through the cache service and turns its tab flags into the list of tab
 * page view models. The base class calls LoadDataFromCache and LoadDataFromServer, and both call
 * LoadAsync, which differ only in the forcing flag passed to GetOrFetchAsync. LoadAsync skips the
 * rebuild when the fetched data equals what was last applied. Otherwise it builds the pages and
 * sets the bound flags on the UI thread. The loading flags are set on the UI thread before the
 * fetch and reset in the finally block.
 */
using Bill.Models.Services;
using Bill.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bill.Extensions;
using Bill.Tools.Framework;
using Xamarin.Forms;
using static Bill.Services.NorlavexService.TrackView;
using Bill.Services.Statistics;
using Bill.ViewModels;

namespace Bill.UI.Marche
{
    public class MarcheMainViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Last market data applied to the pages; each fetch is compared with it, and
        /// HaveMultipleTabs stays false while it is null.
        /// </summary>
        private Models.Marche.Marche _marketData = null;
        private bool noMarketData = false;
        private bool showOffersTab;
        private bool showAdviceTab;
        private bool showRecipesTab;
        private bool showTabHeader;

        private List<ViewModelExtended> _pages;

        public List<ViewModelExtended> Pages {
            get => _pages;
            // HaveMultipleTabs is computed from Pages, so its change is raised each time the list
            // is replaced.
            set { Set(() => Pages, ref _pages, value); RaisePropertyChanged(nameof(HaveMultipleTabs)); }
        }


        /// <summary>
        /// For example, offers and advice pages give a Count of 2, so this is true once data has
        /// been applied.
        /// </summary>
        public bool HaveMultipleTabs => _marketData != null && Pages.Count > 1;

        public bool ShowOffersTab { get => showOffersTab; set {
                Set(() => ShowOffersTab, ref showOffersTab, value);
            } }
        public bool ShowAdviceTab { get => showAdviceTab; set {
                Set(() => ShowAdviceTab, ref showAdviceTab, value);
            } }
        public bool ShowRecipesTab { get => showRecipesTab; set {
                Set(() => ShowRecipesTab, ref showRecipesTab, value);
            } }
        public bool ShowTabHeader { get => showTabHeader; set {
                Set(() => ShowTabHeader, ref showTabHeader, value);
            } }

        public bool NoMarketData { get => noMarketData; set {
                Set(() => NoMarketData, ref noMarketData, value);
                // MarketDataAvailable is derived from this field, so bindings on it are told here.
                RaisePropertyChanged(() => MarketDataAvailable);
            } }
        public bool MarketDataAvailable => !noMarketData;


        public MarcheMainViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Market, LeMarche)
        {
            // Starts empty so that HaveMultipleTabs and the Count check in LoadAsync never read a
            // null list.
            Pages = new List<ViewModelExtended>();
        }

        public override async Task<bool> LoadDataFromCache()
        {
            return await LoadAsync(false);
        }
        public override async Task<bool> LoadDataFromServer()
        {
            return await LoadAsync(true);
        }
        /// <summary>
        /// Returns false on a null result or any exception, and true otherwise, including when the
        /// data is unchanged.
        /// </summary>
        public async Task<bool> LoadAsync(bool loadDataFromServer = false)
        {
            try
            {
                try
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsLoading = true;
                        IsLoaded = false;
                    });

                    var pages = new List<ViewModelExtended>();

                    var marketData = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, ViewModelCancellationToken, loadDataFromServer);
                    // A null result keeps the previous pages; the finally block still clears
                    // IsLoading.
                    if (marketData == null) return false;

                    // Equal data returns early, so the existing page view models and their state
                    // are kept.
                    if (marketData.IsEqualWith(_marketData)) return true;

                    _marketData = marketData;

                    ThreadHelper.InvokeOnUIThread(() => {
                        if (_marketData != null)
                        {
                            if (_marketData.ShowOffersTab)
                                pages.Add(new LaSelection.MarcheSelectionViewModel(this));

                            ShowOffersTab = _marketData.ShowOffersTab;

                            if (_marketData.ShowAdviceTab) pages.Add(new MarcheConseilsViewModel(this));

                            ShowAdviceTab = _marketData.ShowAdviceTab;
                            // The recipes page is skipped when IsMc18 is set, and ShowRecipesTab
                            // follows the same rule.
                            if (_marketData.ShowRecipeTab && !App.AppContext.IsMc18)
                                pages.Add(new MarcheRecettesViewModel());

                            ShowRecipesTab = _marketData.ShowRecipeTab && !App.AppContext.IsMc18;

                            // The header shows only with two or more tabs, e.g. offers plus
                            // recipes gives true and a lone advice tab gives false.
                            ShowTabHeader = pages.Count > 1;

                            Pages = pages;
                        }

                        // With all three flags off, no page is built, so NoMarketData becomes true
                        // and MarketDataAvailable false.
                        NoMarketData = pages.Count == 0 && Pages.Count == 0;
                    });
                    

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            finally
            {
                // Runs on every exit, including early returns and caught exceptions, so the view
                // never stays in the loading state.
                ThreadHelper.InvokeOnUIThread(() => {
                    IsLoading = false;
                    IsLoaded = true;
                });
            }
        }
    }

}
