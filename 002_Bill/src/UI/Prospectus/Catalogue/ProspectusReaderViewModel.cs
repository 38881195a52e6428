/*
 * Drives a prospectus reader that shows pages either as a pager or as a mosaic. The base class
 * calls LoadDataFromCache and LoadDataFromServer, and both funnel into LoadAsync. LoadAsync reads
 * the id and speed from the navigation parameters, gets the details response, hands it to
 * ProspectusManager and turns on pager mode. The cached response is kept, so a later server
 * response equal to it is ignored. SwitchMode and ShowPage flip between the two display modes, and
 * OnScroll lets the view scroll the mosaic to the current page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Models.Services;
using Xamarin.Forms;
using Bill.Models.Prospectus.Catalogue;
using Bill.Services;
using Bill.Services.Http;
using Bill.Extensions;
using Bill.Tools.Framework;
using Bill.ViewModels;

namespace Bill.UI.Prospectus.Catalogue
{
    public class ProspectusReaderViewModel : ViewModelCacheAware
    {
        #region Variables

        /// <summary>
        /// Keys looked up in Parameters by LoadAsync; id and vitesse are required, while titre and
        /// validite only supply a fallback title when the cache has nothing.
        /// </summary>
        internal const string ProspectusIdKey = "id";
        internal const string ProspectusVitesseKey = "vitesse";
        internal const string ProspectusTitreKey = "titre";
        internal const string ProspectusValiditeKey = "validite";

        /// <summary>
        /// -1 means no page has been chosen yet; LoadAsync then starts at page 0, but it keeps an
        /// index that was set earlier.
        /// </summary>
        private int _currentPageIndex = -1;
        /// <summary>
        /// Set only after a server fetch; once true, LoadAsync returns true without loading again.
        /// </summary>
        private bool _isInitialise;
        private double _scroll;
        /// <summary>
        /// Response read from the cache, compared later with the server response so an unchanged
        /// prospectus is not reloaded.
        /// </summary>
        private ProspectusDetailsResponse _oldDetailsProspectus;
        private bool _isPager;
        private bool _isDisappearing;
        private bool _isMosaic;
        private string _titre;
        private string _validite;
        private ProspectusModel _prospectus;
        #endregion

        #region Properties

        public ProspectusManager ProspectusManager { get; } = new ProspectusManager();
        /// <summary>
        /// Set by the view; called with the current page index 50 ms after switching to mosaic
        /// mode.
        /// </summary>
        public Action<int> OnScroll { get; set; }

        /// <summary>
        /// Each read of this getter builds a new Command instance.
        /// </summary>
        public Command SwitchModeCommand
        {
            get
            {
                return new Command(SwitchMode);
            }
        }

        public Command PageTappedCommand
        {
            get
            {
                return new Command<ProspectusPage>(ShowPage);
            }
        }

        public bool IsPager
        {
            get
            {
                return _isPager;
            }
            set
            {
                Set(() => IsPager, ref _isPager, value);
            }
        }

        public bool IsDisappearing
        {
            get
            {
                return _isDisappearing;
            }
            set
            {
                Set(() => IsDisappearing, ref _isDisappearing, value);
            }
        }

        public bool IsMosaic
        {
            get
            {
                return _isMosaic;
            }
            set
            {
                Set(() => IsMosaic, ref _isMosaic, value);
            }
        }

        public string Titre
        {
            get
            {
                return _titre;
            }
            set
            {
                Set(() => Titre, ref _titre, value);
            }
        }

        public string Validite
        {
            get
            {
                return _validite;
            }
            set
            {
                Set(() => Validite, ref _validite, value);
            }
        }

        public ProspectusModel Prospectus
        {
            get
            {
                return _prospectus;
            }
            set
            {
                Set(() => Prospectus, ref _prospectus, value);
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            set
            {
                Set(() => CurrentPageIndex, ref _currentPageIndex, value);
            }
        }

        public double Scroll
        {
            get
            {
                return _scroll;
            }
            set
            {
                Set(() => Scroll, ref _scroll, value);
            }
        }

        #endregion

        #region Constructor / Destructor

        public ProspectusReaderViewModel() : base(LoadingMode.LoadFromCacheThenServer, Services.Statistics.StatisticsInfo.Modules.Prospectus, NorlavexService.TrackView.None)
        {
            // IsMosaic starts false and IsPager keeps its default false, so neither mode is active
            // until LoadAsync sets IsPager.
            _isInitialise = false;
            _isMosaic = false;
            _scroll = 0;

            _isDisappearing = false;
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Marks the view as disappearing and, if a prospectus was loaded, stops its downloads on a
        /// background task so the caller is not blocked.
        /// </summary>
        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            IsDisappearing = true;

            if (Prospectus != null)
            {
                Task.Run(() => ProspectusManager.StopDownloading());
            }
        }

        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync(false);
        }

        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }
        #endregion

        #region Private methods

        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            if (!_isInitialise)
            {
                var idString = Parameters.FirstOrDefault(parameter => parameter.Key == ProspectusIdKey)?.Value;
                var vitesseString = Parameters.FirstOrDefault(parameter => parameter.Key == ProspectusVitesseKey)?.Value;

                // These keep the whole parameter entries; their Value is read only when the cache
                // has no response.
                var prospectusTitreString = Parameters.FirstOrDefault(parameter => parameter.Key == ProspectusTitreKey);
                var prospectusValiditeString = Parameters.FirstOrDefault(parameter => parameter.Key == ProspectusValiditeKey);

                // If either id or vitesse is missing, nothing is loaded and the method returns
                // false.
                if (!(idString is null) && !(vitesseString is null))
                {
                    // long.Parse and int.Parse throw on text that is not a number, so a malformed
                    // parameter ends the load with an exception.
                    var id = long.Parse(idString);
                    var vitesse = int.Parse(vitesseString);
                    var prospectus = new ProspectusModel(id, vitesse);

                    var payload = new ProspectusDetailPayload()
                    {
                        IdProspectus = id,
                        Speed = vitesse
                    };
                    ProspectusDetailsResponse response;

                    if (forceServerData == false)
                    {
                        response = await DependencyService.Get<CRCCacheService>().Get<ProspectusDetailsResponse>(new ServiceDescriptor(ServiceDescriptor.DETAIL_PROSPECTUS, prospectus.UniqueKey, payload), ViewModelCancellationToken);


                        // Nothing cached: shows the title and validity passed as parameters if
                        // both exist, and reports false.
                        if (response == null)
                        {
                            if (!(prospectusTitreString is null) && !(prospectusValiditeString is null))
                            {
                                Titre = prospectusTitreString.Value;
                                Validite = prospectusValiditeString.Value;
                            }
                            return false;
                        }

                        _oldDetailsProspectus = response;
                    }
                    else
                    {
                        response = await DependencyService.Get<CRCCacheService>().FetchAsync<ProspectusDetailsResponse>(new ServiceDescriptor(ServiceDescriptor.DETAIL_PROSPECTUS, prospectus.UniqueKey, payload), ViewModelCancellationToken, false, false);

                        // Marked initialised even when the fetch returns null, so later calls skip
                        // loading.
                        _isInitialise = true;

                        // && binds tighter than ||, so a null response alone returns false, as
                        // does a response equal to the cached one already shown.
                        if (response == null || _oldDetailsProspectus != null && _oldDetailsProspectus.IsEqualWith(response))
                        {
                            return false;
                        }

                        // A changed response first clears the stored data for this prospectus,
                        // then loads it again.
                        await ProspectusManager.DeleteData(prospectus);
                    }

                    Titre = response.Titre;
                    Validite = response.Validite;
                    Prospectus = prospectus;

                    await Task.Delay(TimeSpan.FromMilliseconds(500));

                    ProspectusManager.Load(prospectus, response);

                    // Pager mode and the default first page are set on the UI thread;
                    // CurrentPageIndex is left alone if a page was already chosen.
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsPager = true;
                        if(_currentPageIndex == -1)
                        {
                            CurrentPageIndex = 0;
                        }
                    });

                    // The reading history update is not awaited.
                    ProspectusManager.UpdateReadingHistory(prospectus.UniqueKey).FireAndForget(null);
                }
                else
                {
                    return false;
                }
            }

            // Reached after a successful load, or on any call once _isInitialise is true.
            return true;
        }

        /// <summary>
        /// Swaps the two modes. From pager (IsPager true, IsMosaic false), IsPager becomes false
        /// and IsMosaic becomes !false = true. From mosaic, IsPager becomes true and IsMosaic
        /// false. Before the first load both are false, so the first call ends in mosaic.
        /// </summary>
        private void SwitchMode()
        {
            IsPager = _isMosaic;
            IsMosaic = !_isPager;

            if (IsMosaic)
            {
                // Notifies bindings of Prospectus again; after 50 ms, OnScroll receives
                // CurrentPageIndex from a thread-pool continuation.
                RaisePropertyChanged(() => Prospectus);

                Task.Delay(50).ContinueWith((arg) => { OnScroll?.Invoke(CurrentPageIndex); });
            }
        }

        private void ShowPage(ProspectusPage page)
        {
            // Page numbers are 1-based and the index is 0-based, so page 3 gives index 2; from the
            // mosaic, SwitchMode then returns to the pager.
            CurrentPageIndex = page.Number-1;

            SwitchMode();
        }
        #endregion
    }
}
