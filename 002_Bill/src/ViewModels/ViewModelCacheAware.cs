/*
 * Base for view models that show cached data first and then may fetch from the server. Each
 * appearance runs LoadDataWorkflow with one loading mode for the first appearance and another for
 * later ones; the mode and the cache result decide whether LoadDataFromServer runs. The refresh
 * command always goes to the server. Loading flags are set on the main thread, and
 * NoConnectionNoData marks the case where nothing at all could be shown.
 */
using System.Threading.Tasks;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.ViewModels
{
    public abstract class ViewModelCacheAware : ViewModelExtended
    {
        #region Enum
        public enum LoadingMode
        {
            LoadFromCacheOrServer, // Meaning IF NoCacheData then Load FromServer
            /// <summary>
            /// Always calls the server after the cache, even when the cache had data.
            /// </summary>
            LoadFromCacheThenServer
        }
        #endregion

        #region Fields
        /// <summary>
        /// Becomes true after the first workflow ends, which switches later appearances to
        /// _loadingModeOnBack.
        /// </summary>
        bool _initialized = false;

        LoadingMode _loadingMode;
        LoadingMode _loadingModeOnBack;
        #endregion

        #region Methods - Abstract
        /// <summary>
        /// Must return true when cached data was found and shown.
        /// </summary>
        public abstract Task<bool> LoadDataFromCache();

        public abstract Task<bool> LoadDataFromServer();
        #endregion

        #region Commands
        public Command RefreshCommand { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Uses the same mode for first and later appearances.
        /// </summary>
        public ViewModelCacheAware(LoadingMode loadingMode, StatisticsInfo.Modules statisticModuleKey, TrackView tagview = TrackView.None) : this(loadingMode, loadingMode, statisticModuleKey, tagview) { }

        public ViewModelCacheAware(LoadingMode loadingMode, LoadingMode loadingModeOnBack, StatisticsInfo.Modules statisticModuleKey, TrackView tagview = TrackView.None) : base(statisticModuleKey, tagview)
        {
            _loadingMode = loadingMode;
            _loadingModeOnBack = loadingModeOnBack;

            RefreshCommand = new Command(async () => await RefreshAsync());
        }
        #endregion

        #region Page Life Cycle
        public override Task OnAppearingAsync()
        {
            return LoadDataWorkflow(!_initialized ? _loadingMode : _loadingModeOnBack).ContinueWith(task =>
            {
                // Runs whether the workflow succeeded or faulted; the returned task is this
                // continuation, which completes once the workflow ends either way.
                _initialized = true;
            });
        }
        #endregion

        #region Private Methods
        private async Task LoadDataWorkflow(LoadingMode loadingMode)
        {
            bool cacheDataExist = false;
            try
            {
                cacheDataExist = await LoadDataFromCache();
            }
            finally
            {
                // In finally, so a throwing cache load still falls through to the server with
                // cacheDataExist false; with LoadFromCacheOrServer and a cache hit, no server call
                // is made.
                if (loadingMode == LoadingMode.LoadFromCacheThenServer || !cacheDataExist)
                {
                    if (!ViewModelCancellationToken.IsCancellationRequested)
                    {
                        // The loading indicator appears only when nothing cached is on screen.
                        if (!cacheDataExist)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsLoading = true;
                                IsLoaded = false;
                            });
                        }

                        bool ret = await LoadDataFromServer();
                        // True only when there was no cache, the server load failed and there is
                        // no network.
                        NoConnectionNoData = !cacheDataExist && !ret && !IsNetworkConnected;
                    }
                }
                // Loading ends here in every case, cancellation included.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            }
        }

        private async Task RefreshAsync()
        {
            IsRefreshing = true;
            try
            {
                // A successful refresh clears NoConnectionNoData; IsRefreshing is reset in finally
                // even when the load throws.
                if (await LoadDataFromServer() && NoConnectionNoData)
                    NoConnectionNoData = false;
            }
            finally
            {
                IsRefreshing = false;
            }
        }
        #endregion
    }
}
