/*
 * Supplies the recipes tab with the URL of its page, read from the cached market data. The
 * constructor starts OnAppearingAsync without awaiting it, and only the first call does any work.
 * When offline, that call sets NoConnectionNoData and stops. Otherwise it marks loading and sets
 * RecipesPageURL when the data enables recipes and holds a URL. Loading stays on until
 * PageLoadedCmd runs PageLoaded.
 */
using System;
using System.Threading.Tasks;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService.TrackView;
using Bill.Models.Services;
using Xamarin.Forms;

namespace Bill.UI.Marche
{
    public class MarcheRecettesViewModel : ViewModelExtended
    {
        /// <summary>
        /// Makes the fetch run once per instance, even when the page appears again later.
        /// </summary>
        private bool _isInitialize;

        public Command PageLoadedCmd { get { return new Command(PageLoaded); } }
        private string recipesPageURL;
        public string RecipesPageURL { get => recipesPageURL; set {
                Set(() => RecipesPageURL, ref recipesPageURL, value);
            } }

        public MarcheRecettesViewModel() : base(StatisticsInfo.Modules.Market, None)
        {
            _isInitialize = false;
            // The constructor returns at once while the fetch continues in the background.
            Tools.Framework.TaskExtensions.FireAndForget(OnAppearingAsync());
        }

        private void PageLoaded(object obj)
        {
            IsLoaded = true;
            IsLoading = false;
        }

        public override async Task OnAppearingAsync()
        {
            if (!_isInitialize)
            {
                _isInitialize = true;
                if (!IsNetworkConnected)
                {
                    Tools.Framework.ThreadHelper.InvokeOnUIThread(() => {
                        NoConnectionNoData = true;
                    });
                    return;
                }

                Tools.Framework.ThreadHelper.InvokeOnUIThread(() => {
                    IsLoading = true;
                });
                try
                {
                    Models.Marche.Marche marketData =
                        await DependencyService.Get<Services.CRCCacheService>().GetOrFetchAsync<Models.Marche.Marche>(ServiceDescriptor.LE_MARCHE, ViewModelCancellationToken, forceUpdate: false);
                    // Null data, a disabled recipes flag or a null URL leave RecipesPageURL unset.
                    if (marketData != null && marketData.ShowRecipeTab && marketData.RecipesPageURL != null)
                    {
                        Tools.Framework.ThreadHelper.InvokeOnUIThread(() => {
                            RecipesPageURL = marketData.RecipesPageURL;
                        });
                    }
                }
                catch (Exception)
                {
                    IsLoading = false;
                }
            }
            return;
        }
    }
}
