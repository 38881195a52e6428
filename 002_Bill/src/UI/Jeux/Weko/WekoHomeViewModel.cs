/*
 * View model for a game home screen. It loads the game info for the signed-in account and exposes
 * derived flags that the view binds to. On appearing it re-registers for account-change messages
 * and runs LoadAsync. LoadAsync finds the rules document in the document list, may show a rules
 * popin when the accepted version differs, and then fetches the home info. Commands push the play,
 * result or card-registration screens, or open the rules from an action menu.
 */
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Document;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Models.Settings;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using Bill.Tools.UI;
using Bill.UI.Compte;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Core;
using Bill.UI.Divers;
using Bill.Extensions;

namespace Bill.UI.Jeux.Weko
{
    public class WekoHomeViewModel : ViewModelExtended
    {
        internal const string RootLink = "jeux/weko";

        /// <summary>
        /// Used both to build the cache key for the accepted rules version and to match a
        /// document's CodeService.
        /// </summary>
        internal const string CST_GAME_NAME = "Loto";

        private WekoHomeInfo _info;

        private static readonly string OPTIONS_REGLEMENT = TextResources.Jeux_OptionWeko_Reglement;

        /// <summary>
        /// Set by LoadAsync. It stays null until a document with CodeDoc "REG" for this game is
        /// found, and it gates ReglementAvailable and the rules menu action.
        /// </summary>
        private Document _reglement;

        public Command GoToPlayCommand { get { return new Command(GoToPlay); } }

        public Command GoToResultCommand { get { return new Command(GoToResult); } }

        public Command GoToRegisterFidelityCardCommand { get { return new Command(GoToRegisterFidelityCard); } }

        public Command OpenActionsMenuCommand => new Command(OpenActionsMenuClicked);

        public WekoHomeInfo Info
        {
            get => _info;
            set
            {
                // Every computed property below reads Info, so each one is re-notified here;
                // otherwise bindings would keep values from the previous Info.
                Set(() => Info, ref _info, value);
                RaisePropertyChanged(() => CanPlay);
                RaisePropertyChanged(() => HasNextTirage);
                RaisePropertyChanged(() => HasAlreadyPlay);
                RaisePropertyChanged(() => NextTirageTime);
                RaisePropertyChanged(() => NextTirageTimeHeader);
                RaisePropertyChanged(() => IsLogoVisible);
            }
        }

        private string _lastWekoResultInfo;

        public string LastWekoResultInfo
        {
            get => _lastWekoResultInfo;
            set => Set(() => LastWekoResultInfo, ref _lastWekoResultInfo, value);
        }

        /// <summary>
        /// Needs a current grid. The TirageStatus.PasDAchats status also counts as playable, so
        /// that GoToPlay can show its message, while TirageStatus.JeuInAccessible always blocks
        /// play.
        /// </summary>
        public bool CanPlay => Info != null && Info.CurrentGrid != null && (Info.CurrentGrid.CanPlay || Info.TirageStatus == TirageStatus.PasDAchats) && Info.TirageStatus != TirageStatus.JeuInAccessible;

        /// <summary>
        /// The year check treats a default DateTime (year 1) as no scheduled draw.
        /// </summary>
        public bool HasNextTirage => Info != null && Info.NextTirage.Year > 2000 && Info.TirageStatus != TirageStatus.JeuInAccessible;

        public bool HasAlreadyPlay => Info != null && Info.CurrentGrid != null && Info.CurrentGrid.Numbers != null && Info.CurrentGrid.Numbers.Length > 0;

        public string NextTirageTime => HasNextTirage ? Info.NextTirage.ToFormattedDateTime() : "";

        public string NextTirageTimeHeader => HasNextTirage ? $"{TextResources.Jeux_AccueilWeko_AGagner} le {Info.NextTirage.ToFormattedDateTime()}" : "";

        public bool IsRegistrationNeeded => App.AppContext.CurrentAccount == null;

        public bool IsRegistrationDone => App.AppContext.CurrentAccount != null;

        public bool HasWeko => ServiceDescriptor.GET_WEKOHOME.IsActivated() && IsRegistrationDone;

        /// <summary>
        /// The logo shows when play is possible, or when there is neither a scheduled draw nor a
        /// grid with numbers.
        /// </summary>
        public bool IsLogoVisible => CanPlay || (!HasNextTirage && !HasAlreadyPlay);

        public bool ReglementAvailable => _reglement != null;

        public WekoHomeViewModel() : base(StatisticsInfo.Modules.Weko, NorlavexService.TrackView.WekoHome)
        {
            // Registered here and again in OnAppearingAsync, because OnDisappearing removes every
            // registration for this instance.
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, OnCurrentAccountUpdated);
        }

        /// <summary>
        /// The reload runs in the background without being awaited. The account flags are raised
        /// directly because they read App.AppContext rather than Info.
        /// </summary>
        private void OnCurrentAccountUpdated(CurrentAccountUpdatedMsg action)
        {
            IsLoaded = false;
            Task.Run(LoadAsync);
            RaisePropertyChanged(() => IsRegistrationNeeded);
            RaisePropertyChanged(() => IsRegistrationDone);
            RaisePropertyChanged(() => HasWeko);
            RaisePropertyChanged(() => IsLogoVisible);
            ResendStatistic();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            Messenger.Default.Unregister(this);
        }

        public override Task OnAppearingAsync()
        {
            // Unregistering first keeps the handler from being added twice when the constructor's
            // registration is still active.
            Messenger.Default.Unregister<CurrentAccountUpdatedMsg>(this);
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, OnCurrentAccountUpdated);
            return LoadAsync();
        }

        private void GoToPlay()
        {
            if (Info == null)
            {
                return;
            }

            // Checked before CanPlay because CanPlay is true for this status; the user gets a
            // message instead of the play screen.
            if (Info.TirageStatus == TirageStatus.PasDAchats)
            {
                MessageHelper.DisplayInformation(string.Empty, TextResources.Jeux_AccueilWeko_JeuIndisponible);   
                return;
            }

            if (!CanPlay)
            {
                return;
            }

            // The play screen receives the grid dimensions, the current grid id and the draw date
            // from the loaded Info.
            var vm = new WekoPlayViewModel(Info.GridSize, Info.MaxNumber, Info.CurrentGrid.Id, Info.NextTirage);
            NavigationService.PushViewFromTabControl(vm);
        }

        private void GoToResult()
        {
            NavigationService.PushViewFromTabControl<WekoResultViewModel>();
        }

        private void GoToRegisterFidelityCard()
        {
            NavigationService.PushModal<RegisterFidelityCardViewModel>();
        }

        private async Task LoadAsync()
        {
            // Without an account nothing is fetched and IsLoaded is left as it was.
            if (IsRegistrationNeeded)
            {
                return;
            }

            try
            {
                IsLoaded = false;
                IsLoading = true;

                // This key holds the rules version already accepted for this game in the local
                // cache.
                string key = JeuxReglementViewModel.GetReglementStatusKey(CST_GAME_NAME);
                string alreadyPlay = CacheService.Current.GetStringValueIfExist(key);

                var documents = await DependencyService.Get<CRCCacheService>().FetchAsync<System.Collections.Generic.List<Document>>(new ServiceDescriptor(ServiceDescriptor.LISTE_DOCUMENTS, new DocumentsPayload()), ViewModelCancellationToken, false, false);
                _reglement = documents?.FirstOrDefault(d => d.CodeDoc == "REG" && d.CodeService == CST_GAME_NAME);
                RaisePropertyChanged(() => ReglementAvailable);
                // A cached version that differs from the current document (or a missing cache
                // entry) triggers a second check against the server settings, but only when the
                // rules feature is active.
                if (alreadyPlay != _reglement?.Version && Features.IsFeatureActive(Features.Feature.ReglementJeux))
                {
                    var settings = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Bill.Models.Settings.Settings>(ServiceDescriptor.GET_SETTINGS, ViewModelCancellationToken, false);
                    // Returning here skips loading Info; the finally block still clears the
                    // loading flags.
                    if (settings == null || ViewModelCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    var lastReversement = settings.MSettings.FirstOrDefault(c => c.Key == key);
                    // The popin shows only when a rules document exists and the settings hold no
                    // entry, or a different version, under the same key.
                    if (_reglement != null && (lastReversement == null || lastReversement.Value != _reglement.Version))
                    {
                        var vmr = new JeuxReglementViewModel
                        {
                            Url = _reglement.Url,
                            GameName = CST_GAME_NAME,
                            Version = _reglement.Version,
                            IsPdf = _reglement.Format.Contains("pdf")
                        };
                        NavigationService.PushPopin(vmr);
                    }
                }
                // Fetched last; assigning Info raises notifications for all the dependent flags.
                Info = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<WekoHomeInfo>(ServiceDescriptor.GET_WEKOHOME, ViewModelCancellationToken, true);
            }
            finally
            {
                // Runs on success, early return or exception, so IsLoaded always ends true once
                // loading began.
                IsLoading = false;
                IsLoaded = true;
            }
        }

        private async void OpenActionsMenuClicked()
        {
            // The menu offers a single option, the rules, and a dismissed menu does nothing.
            var response = await ContextActionsHelper.RequestChoiceWithoutTitle(new[] { OPTIONS_REGLEMENT });
            if (!response.Answered)
            {
                return;
            }

            if (response.Choice == OPTIONS_REGLEMENT && _reglement != null)
            {
                // PDF rules are downloaded to a local file and opened by path; any other format
                // opens in a modal web view with the URL encoded.
                if (_reglement.Format.Contains("pdf"))
                {
                    var downloadService = new OpenFileHelper();
                    var pdfPath = await UrlHelper.DownloadFileAsync(_reglement.Url, "reglement.pdf", true);
                    downloadService.OpenFileFromPath(pdfPath, "application/pdf");
                }
                else
                {
                    await NavigationService.PushModal(new PopUpWebViewModel(UrlHelper.UrlEncode(_reglement.Url), TextResources.Jeux_ReglementModal_TitreVue, StatisticsInfo.Modules.None, true));
                }
            }
        }
    }
}
