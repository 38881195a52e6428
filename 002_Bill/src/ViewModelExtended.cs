/*
 * Base view model for screens, built on MVVM Light's ObservableObject. It holds loading, refresh
 * and navigation flags whose derived properties are raised alongside them. It also keeps a list of
 * key/value parameters fed through AddParameter into the OnParameterSet hook, and a cancellation
 * source that OnDisappearing cancels and OnAppearing replaces. OnAppearing records a statistic for
 * the module key, tags the view with NorlavexService when IsMc18 is false and a TrackView was
 * given, then starts OnAppearingAsync without awaiting it. Dispose removes the messenger
 * subscription made in the constructor.
 */
using Bill.AttachedProperties;
using Bill.Services;
using Bill.Services.Statistics;
using static Bill.Services.ViewFactory;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;
using static Bill.Services.Statistics.StatisticsInfo;

namespace Bill
{
    public class ViewModelExtended : ObservableObject, IDisposable
    {
        /// <summary>
        /// Exposed through ViewModelCancellationToken. It is cancelled on disappearing and replaced
        /// on the next appearing, so tokens taken earlier stay cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private Modules _statisticModuleKey;
        private bool _isLoaded;
        private bool _isRefreshing;
        private bool _isLoading;
        private bool _isNavigated;
        private bool _noConnectionData;
        private TrackView _tagview;
        /// <summary>
        /// Lets the IsMc18 status banner message go out only on the first OnAppearing of this
        /// instance.
        /// </summary>
        private bool animateForMC18OnlyOnce = true;

        protected NavigationService NavigationService { get; }

        internal List<ViewModelParameter> Parameters { get; private set; } = new List<ViewModelParameter>();

        /// <summary>
        /// Appends without checking for duplicates, so the same key can appear twice in Parameters.
        /// Subclasses react through OnParameterSet, which runs after the add.
        /// </summary>
        internal virtual void AddParameter(string key, string value)
        {
            Parameters.Add(new ViewModelParameter(key, value));
            OnParameterSet(key, value);
        }

        /// <summary>
        /// Get the current magasin name
        /// </summary>
        public string MagasinName => App.AppContext.CurrentMagasin?.Name ?? string.Empty;

        internal virtual void OnParameterSet(string key, string value)
        {
        }

        public bool NoConnectionNoData
        {
            get => _noConnectionData;
            set => Set(() => NoConnectionNoData, ref _noConnectionData, value);
        }

        public bool IsLoaded
        {
            get => _isLoaded;
            set
            {
                Set(() => IsLoaded, ref _isLoaded, value);
                // IsLoadedAndNotMc18 depends on _isLoaded, so it is raised on every set, even when
                // the value is unchanged.
                RaisePropertyChanged(nameof(IsLoadedAndNotMc18));
            }
        }

        public bool IsLoadedAndNotMc18 => _isLoaded && !App.AppContext.IsMc18;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(() => IsRefreshing, ref _isRefreshing, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // Set returns true only when the value actually changed, so the combined property
                // is raised only then.
                if (Set(() => IsLoading, ref _isLoading, value))
                {
                    RaisePropertyChanged(() => IsLoadingAndIsNavigated);
                }
            }
        }

        public bool IsNavigated
        {
            get => _isNavigated;
            set
            {
                if (Set(() => IsNavigated, ref _isNavigated, value))
                {
                    RaisePropertyChanged(() => IsLoadingAndIsNavigated);
                }
            }
        }

        public bool IsLoadingAndIsNavigated => IsNavigated && IsLoading;

        /// <summary>
        /// Only NetworkAccess values above ConstrainedInternet count as connected, which in
        /// Xamarin.Essentials leaves Internet alone.
        /// </summary>
        public bool IsNetworkConnected => Connectivity.NetworkAccess > Xamarin.Essentials.NetworkAccess.ConstrainedInternet;

        protected CancellationToken ViewModelCancellationToken => _cancellationTokenSource.Token;

        public CardStatus LinkCardStatusRequired { get; internal set; }

        public ViewModelExtended(Modules statisticModuleKey, TrackView tagview = TrackView.None)
        {
            _statisticModuleKey = statisticModuleKey;
            _tagview = tagview;

            NavigationService = DependencyService.Get<NavigationService>();

            // Listens for string messages and re-raises IsNetworkConnected only for the
            // ConnectivityChanged text. The subscription stays until Dispose unregisters it.
            Messenger.Default.Register<string>(this, obj =>
            {
                if (obj == ConnectivityChanged)
                    RaisePropertyChanged("IsNetworkConnected");
            });
        }

        public virtual void OnAppearing()
        {   
            // To run the ad campaign
            if (!App.AppContext.IsMc18 && _tagview != TrackView.None)
            {
                DependencyService.Get<NorlavexService>().TagView(_tagview);
            }

            // Replaces the source only once it has been cancelled, for example by OnDisappearing,
            // so a reappearing screen gets a fresh token while tokens from the previous visit stay
            // cancelled.
            if (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
            }

            DependencyService.Get<StatisticsService>().AddStatistic(_statisticModuleKey);

            if (App.AppContext.IsMc18 && animateForMC18OnlyOnce)
            {
                animateForMC18OnlyOnce = false;
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DisplayStatusMessage(Data.TextResources.Commun_Bandeau_MC18, DisplayStatusMessage.Severity.ScanToReturnOnShoppingForMc18));
            }
            // Starts the async hook without awaiting it, so OnAppearing returns before any
            // subclass loading finishes.
            OnAppearingAsync().FireAndForget();
        }

        public virtual async Task OnAppearingAsync()
        {}

        protected void ResendStatistic()
        {
            DependencyService.Get<StatisticsService>().AddStatistic(_statisticModuleKey);
        }

        public virtual void OnDisappearing(bool mustPersist = false)
        {
            // To run the ad campaign
            if (!App.AppContext.IsMc18 && _tagview != TrackView.None)
            {
                DependencyService.Get<NorlavexService>().UntagView(_tagview);
            }

            // Cancels work tied to the current token. The next OnAppearing swaps in a new source.
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Unlike OnAppearing, this cancels and replaces the source unconditionally, letting a
        /// subclass abandon in-flight work during a visit.
        /// </summary>
        protected void CreateNewCancellationToken()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public virtual void OnNavigationCompleted()
        {
            // Also raises IsLoadingAndIsNavigated, so anything bound to it turns on only after
            // navigation completes while loading is still true.
            IsNavigated = true;
        }

        public void Dispose()
        {
            Messenger.Default.Unregister(this);
        }
    }

    /// <summary>
    /// Read-only key/value pair created by AddParameter and stored in Parameters.
    /// </summary>
    public class ViewModelParameter
    {
        public string Key { get; private set; }

        public string Value { get; private set; }

        public ViewModelParameter(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
