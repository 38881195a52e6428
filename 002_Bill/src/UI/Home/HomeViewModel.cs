/*
 * Backs the home screen: it loads home information, news, prospectus, banners, game banners,
 * account and voucher data, exposes them as bindable properties, and turns taps into navigation.
 * The base class drives two passes through LoadData: a cache pass that reads stored entries only
 * when they are not invalidated, and a server pass that fetches fresh data and refreshes
 * referentials in one batch. Each pass keeps a dataModification flag and, when anything changed,
 * sends a DisplayDataOnHome message so the page redraws. OnAppearing subscribes to store, account,
 * card and connectivity messages that trigger reloads, and OnDisappearing removes those
 * subscriptions. Store opening hours are turned into the subtitle and cached in the app context
 * for the rest of the day.
 */
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Models.BonAchat;
using Bill.Models.Compte;
using Bill.Models.Home;
using Bill.Models.Magasin;
using Bill.Models.Prospectus.Catalogue;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.DeviceInfo;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.CGU;
using Bill.UI.Compte;
using Bill.UI.Compte.PassJeunes;
using Bill.UI.FastPass;
using Bill.UI.Home.HomeNews;
using Bill.UI.Jeux;
using Bill.UI.ListeAttente;
using Bill.UI.Marche;
using Bill.UI.PCE;
using Bill.UI.Prospectus.Catalogue;
using Bill.UI.Prospectus.Rayons;
using Bill.UI.ScanAchat;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.UI.MaSelection;
using Bill.ViewModels;

namespace Bill.UI.Home
{
    /// <summary>
    /// View model for the home tab, built on the cache-aware base with the LoadFromCacheThenServer
    /// mode, so LoadDataFromCache and then LoadDataFromServer are called in turn.
    /// </summary>
    public class HomeViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Last home information accepted from a load; a server result equal to it is dropped so
        /// HomeInformation is not reassigned with identical data.
        /// </summary>
        private HomeInformation _inMemoryData = null;

        /// <summary>
        /// Starts as a single space, not empty, and stays so until UpdateHeader or the constructor
        /// computes the store hours text.
        /// </summary>
        private string _subTible = " ";

        /// <summary>
        /// Minimum gap in milliseconds between two banner taps accepted by CanNavigate.
        /// </summary>
        private const int TapNavigationDelay = 1550;
        /// <summary>
        /// Number of prospectus shown on the home block; OthersProspectusAvailable is true only
        /// when the list holds more than this.
        /// </summary>
        private const int NbProspectusToShow = 5;

        /// <summary>
        /// Each command property builds a new Command on every get, bound to the private handler of
        /// the same purpose further down.
        /// </summary>
        public Command GoToMagasinCommand => new Command(GoToMagasin);

        public Command ProspectusTappedCmd => new Command(ProspectusTapped);
        public Command<News> NavigateToNewsCommand => new Command<News>(NavigateToNews);
        public Command<News> TapImageCommand => new Command<News>(TapImage);
        public Command ShowAllProspectusCommand => new Command(ShowAllProspectus);
        public Command ShowAllUniversCommand => new Command(ShowAllUnivers);
        public Command ShowFastPassCommand => new Command(ShowFastPass);
        public Command ShowScanAchatCommand => new Command(ShowScanAchat);
        public Command ShowFileAttenteCommand => new Command(ShowFileAttente);
        public Command ShowMaSelectionCommand => new Command(ShowMaSelection);
        public Command ShowProductMarketCommand => new Command(ShowProductMarket);
        public Command ShowMarketCommand => new Command(ShowMarket);
        /// <summary>
        /// Async commands wrap handlers that return the Task of a modal navigation.
        /// </summary>
        public CommandAsync GoToRegisterFidelityCardCommand => new CommandAsync(GoToRegisterFidelityCardAsync);
        public Command GoToMyAccountCommand => new Command(GoToMyAccount);
        /// <summary>
        /// Banner commands take the tapped Banner as an object parameter and cast it in the
        /// handler.
        /// </summary>
        public Command BannerTappedCmd => new Command<object>(BannerTapped);
        public Command BannerGameTappedCmd => new Command<object>(BannerGameTapped);
        public Command ShowTermsAndConditionsCommand => new Command(ShowTermsAndConditions);

        public Command GoToGamesCommand => new Command(GoToGames);
        public CommandAsync ShowPCEMailRequestCommand => new CommandAsync(ShowPCEMailRequestAsync);
        public CommandAsync GoToFullscreenCommand => new CommandAsync(GoToFullScreen);


        /// <summary>
        /// Setting the list also notifies OthersProspectusAvailable, which is derived from its
        /// count.
        /// </summary>
        public List<ListeProspectusItemResponse> ProspectusList
        {
            get => _prospectusList;
            set
            {
                Set(() => ProspectusList, ref _prospectusList, value);
                RaisePropertyChanged(nameof(OthersProspectusAvailable));
            }
        }

        /// <summary>
        /// Lifted comparison: a null list yields null, which compares false; 6 items gives true, 5
        /// gives false.
        /// </summary>
        public bool OthersProspectusAvailable => ProspectusList?.Count > NbProspectusToShow;

        public string FidelityCardAmountLabelForDisplay
        {
            get => _fidelityCardAmountLabelForDisplay;
            set => Set(() => FidelityCardAmountLabelForDisplay, ref _fidelityCardAmountLabelForDisplay, value);
        }

        public string VoucherCount
        {
            get => _voucherCount;
            set => Set(() => VoucherCount, ref _voucherCount, value);
        }
        public string VersionCode
        {
            get => _versionCode;
            set => Set(() => VersionCode, ref _versionCode, value);
        }
        /// <summary>
        /// Assigning new home information notifies the three properties computed from it, since
        /// they have no backing fields of their own.
        /// </summary>
        public HomeInformation HomeInformation
        {
            get => _homeInformation;
            set
            {
                Set(() => HomeInformation, ref _homeInformation, value);
                RaisePropertyChanged(nameof(NewsAvailable));
                RaisePropertyChanged(nameof(MarketNumberIndicator));
                RaisePropertyChanged(nameof(MarketExtraProductAvailable));
            }
        }
        public News[] News
        {
            get => _news;

            set => Set(() => News, ref _news, value);
        }
        /// <summary>
        /// Builds a label such as "+3" when NbProductInMarket is 4; with no home information it is
        /// just "+".
        /// </summary>
        public string MarketNumberIndicator
        {
            get
            {
                var result = "+";

                //Le produit mis en avant occupant une place dans le market
                if (HomeInformation != null)
                    result += (HomeInformation.NbProductInMarket - 1).ToString();

                return result;
            }
        }
        /// <summary>
        /// True only with at least two market products, e.g. 2 gives true and 1 gives false.
        /// </summary>
        public bool MarketExtraProductAvailable => 
            HomeInformation != null && 
            //Le produit mis en avant occupant une place dans le market
            HomeInformation.NbProductInMarket > 1;

        /// <summary>
        /// News block is shown as soon as any home information exists, whether or not News itself
        /// is filled.
        /// </summary>
        public bool NewsAvailable => HomeInformation != null;

        public List<Banner> Banners
        {
            get => _banners;
            set
            {
                // Keeps only banners whose EndDate is today or later, so one ending yesterday is
                // dropped and one ending today stays; a null value stays null.
                var listToUse = value?.Where((banner) => { return banner.EndDate >= DateTime.Now.Date; }).ToList();

                Set(() => Banners, ref _banners, listToUse);
                RaisePropertyChanged(nameof(BannersAvailable));
            }
        }
        /// <summary>
        /// True only for a non-null, non-empty filtered list.
        /// </summary>
        public bool BannersAvailable => Banners != null && Banners.Count > 0;

        public List<Banner> BannersGame
        {
            get => _bannersGame;
            set
            {
                // Same date filter as Banners: game banners past their end date are removed before
                // storing.
                var listToUse = value?.Where((banner) => { return banner.EndDate >= DateTime.Now.Date; }).ToList();

                Set(() => BannersGame, ref _bannersGame, listToUse);
                RaisePropertyChanged(nameof(BannersGameAvailable));
            }
        }
        public bool BannersGameAvailable => BannersGame != null && BannersGame.Count > 0;

        public string SubTitle
        {
            get => _subTible;
            set => Set(() => SubTitle, ref _subTible, value);
        }

        /// <summary>
        /// Setting a non-null account marks the view loaded, clears the registration prompt and,
        /// when a fidelity card number is stored, recomputes the card amount label; a null account
        /// shows the registration prompt again.
        /// </summary>
        public AccountPersonalData Compte
        {
            get => _compte;
            set
            {
                Set(() => Compte, ref _compte, value);

                if (_compte != null)
                {
                    IsLoaded = true;
                    IsRegistrationNeeded = false;

                    if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
                        FidelityCardAmountLabelForDisplay = MonCompteViewModel.GetFidelityCardAmountLabel(_compte);
                }
                else
                    IsRegistrationNeeded = true;
            }
        }

        public bool IsRegistrationNeeded
        {
            get => _isRegistrationNeeded;
            set => Set(() => IsRegistrationNeeded, ref _isRegistrationNeeded, value);
        }

        /// <summary>
        /// Defaults to true so the registration prompt shows until an account is assigned.
        /// </summary>
        private bool _isRegistrationNeeded = true;
        /// <summary>
        /// Maps each home block key to its display position, 0 to 12; rebuilt on every load.
        /// </summary>
        public Dictionary<string, int> BlocksDictionary { get; private set; } = new Dictionary<string, int>();

        /// <summary>
        /// Public fields read by the page: AutoSwipping drives the news carousel auto scroll,
        /// IgnoreItemSource is true while a load is replacing data.
        /// </summary>
        public bool AutoSwipping = false;
        public bool IgnoreItemSource;

        /// <summary>
        /// Reuses the subtitle computed earlier only when it was computed today for a selected
        /// store; otherwise SubTitle stays " " until UpdateHeader runs.
        /// </summary>
        public HomeViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Home, NorlavexService.TrackView.None)
        {
            if (App.AppContext.CurrentMagasin != null && App.AppContext.CurrentHoraireComputed == DateTime.Today)
                SubTitle = App.AppContext.CurrentHoraire;
        }

        /// <summary>
        /// Fired when the fidelity card registration and its animation finish, so the PassJeunes
        /// incitation can show once the account may have become eligible.
        /// </summary>
        private void HomeViewModel_RegisterFidAndAnimationFinish(object sender, EventArgs e)
        {
            ShowIncicationPassJeunesIfNeeded();
        }

        /// <summary>
        /// Cache pass: LoadData with forceServerData false reads only cached entries.
        /// </summary>
        public override Task<bool> LoadDataFromCache()
        {
            return LoadData();
        }

        /// <summary>
        /// Server pass: LoadData with forceServerData true fetches fresh data and refreshes
        /// referentials.
        /// </summary>
        public override Task<bool> LoadDataFromServer()
        {
            return LoadData(true);
        }

        /// <summary>
        /// Returns true when HomeInformation is set after the pass, which may come from an earlier
        /// pass even if this one loaded nothing; returns false only early on cancellation or when
        /// no home information was ever set.
        /// </summary>
        private async Task<bool> LoadData(bool forceServerData = false)
        {
            try
            {
                // The first time the home view is loaded, notification registration is requested
                // with the RGPD origin and a flag is cached so it is not requested again; later
                // server passes instead check the PassJeunes incitation.
                if (CacheService.Current.GetStringValueIfExist("homeViewAlreadyDisplayed") == null)
                {
                    DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.RGPD, true);
                    CacheService.Current.AddValueString("homeViewAlreadyDisplayed", true);
                }
                else if (forceServerData)
                    ShowIncicationPassJeunesIfNeeded();

                DeviceInfoService deviceInfoService = DependencyService.Get<DeviceInfoService>();
                VersionCode = "V " + deviceInfoService.GetAppVersion();

                // Set before replacing data and cleared after referentials load, so the page can
                // skip item source updates in between.
                IgnoreItemSource = true;
                var dataModification = false;

                var crcCacheService = DependencyService.Get<CRCCacheService>();
                var referentials = new ReferentialList();
                News[] news = null;

                // Errors while loading home information are caught here so prospectus, banners and
                // account still load below.
                try
                {
                    HomeInformation informations;

                    // 1. Load general informations

                    if (!forceServerData)
                    {
                        // Cache pass reads the HOME entry from the cache.
                        informations = await crcCacheService.Get<HomeInformation>(ServiceDescriptor.HOME, ViewModelCancellationToken, true);

                        // On the cache pass, news is taken from the cached home data only when it
                        // differs from the displayed News, as on the server pass below.
                        if (informations != null && informations.News != null && !News.IsEqualWith(informations.News))
                            news = informations.News;
                    }
                    else
                    {
                        // Server pass fetches HOME from the server.
                        informations = await crcCacheService.FetchAsync<HomeInformation>(ServiceDescriptor.HOME, ViewModelCancellationToken, false, false);

                        // A null result or one equal to the in memory copy is discarded, so only
                        // real changes flow on; && binds before ||, so a null in memory copy never
                        // discards a non-null result.
                        if (informations == null || _inMemoryData != null && _inMemoryData.IsEqualWith(informations))
                            informations = null;
                        else
                            dataModification = true;

                        // News is replaced only when it differs from what is displayed, which
                        // avoids resetting the carousel on equal data.
                        if (informations?.News != null && !News.IsEqualWith(informations.News))
                            news = informations.News;
                    }

                    // Stops before any property is touched when the view model is being cancelled,
                    // e.g. after the page was left; the finally block still runs.
                    if (ViewModelCancellationToken.IsCancellationRequested)
                        return false;

                    if (informations != null)
                        _inMemoryData = informations;

                    // Cleared first because Dictionary.Add throws on a duplicate key, and this
                    // block runs again on every load.
                    BlocksDictionary.Clear();

                    BlocksDictionary.Add("BannersGame", 0); //Banner for game
                    BlocksDictionary.Add("User", 1); //Profile
                    BlocksDictionary.Add("PCEIncitation", 2); //Incite email filling 
                    BlocksDictionary.Add("News", 3);
                    BlocksDictionary.Add("LeMarche", 4);
                    BlocksDictionary.Add("Prospectus", 5); //Prospectus List
                    BlocksDictionary.Add("Rayons", 6);
                    BlocksDictionary.Add("FileAttente", 7); //Wait list
                    BlocksDictionary.Add("MaSelection", 8); //Selection 
                    BlocksDictionary.Add("Grattage", 9);
                    BlocksDictionary.Add("ScanAchat", 10);
                    BlocksDictionary.Add("FastPass", 11);
                    BlocksDictionary.Add("Banners", 12);

                    // Runs whenever informations is non-null, on either pass.
                    if ((!forceServerData && informations != null) || informations != null)
                    {
                        HomeInformation = informations;

                        dataModification = true;
                    }

                    if (news != null)
                        News = news;

                    // Auto swipe is turned back on after each successful home information load;
                    // news taps and disappearing turn it off.
                    AutoSwipping = true;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                }

                // Errors from this block are logged; on such an error the voucher, header and
                // redraw steps after it are skipped for this pass.
                try
                {
                    //Load prospectus 
                    if (forceServerData)
                        referentials.Prospectus = await Referential.Create(ServiceDescriptor.LISTE_PROSPECTUS, true);
                    else if (!(await crcCacheService.IsInvalidated(ServiceDescriptor.LISTE_PROSPECTUS)))
                    {
                        var list = await crcCacheService.Get<List<ListeProspectusItemResponse>>(ServiceDescriptor.LISTE_PROSPECTUS);

                        if (ProspectusList == null || !ProspectusList.IsEqualWith(list))
                        {
                            ProspectusList = list;
                            dataModification = true;
                        }
                    }

                    //Load banners 
                    if (forceServerData)
                        referentials.Banners = await Referential.Create(ServiceDescriptor.LISTE_BANNERS, true);
                    else if (!(await crcCacheService.IsInvalidated(ServiceDescriptor.LISTE_BANNERS)))
                    {
                        var list = await crcCacheService.Get<List<Banner>>(ServiceDescriptor.LISTE_BANNERS);

                        if (Banners == null || !Banners.IsEqualWith(list))
                        {
                            Banners = list;
                            dataModification = true;
                        }
                    }

                    //Load banners games
                    if (forceServerData)
                        referentials.BannersGame = await Referential.Create(ServiceDescriptor.LISTE_BANNERS_GAME, true);
                    else if (!(await crcCacheService.IsInvalidated(ServiceDescriptor.LISTE_BANNERS_GAME)))
                    {
                        var list = await crcCacheService.Get<List<Banner>>(ServiceDescriptor.LISTE_BANNERS_GAME);

                        if (BannersGame == null || !BannersGame.IsEqualWith(list))
                        {
                            BannersGame = list;
                            dataModification = true;
                        }
                    }

                    //Load user - informations 
                    if (forceServerData)
                        referentials.Fidelity = await Referential.Create(ServiceDescriptor.MON_COMPTE_INFORMATIONS, true);
                    else if (!(await crcCacheService.IsInvalidated(ServiceDescriptor.MON_COMPTE_INFORMATIONS)))
                    {
                        this.Compte = App.AppContext.CurrentAccount;
                        dataModification = true;
                    }

                    // Store, services and voucher referentials are refreshed with the others on
                    // the server pass even though this view does not display them directly.
                    if (forceServerData)
                    {
                        referentials.MonMagasin = await Referential.Create(ServiceDescriptor.MON_MAGASIN, true);
                        referentials.Services = await Referential.Create(ServiceDescriptor.LISTE_SERVICES, true);
                        referentials.BonsAchat = await Referential.Create(ServiceDescriptor.LISTE_VOUCHER, true);

                        //SUP-1429:Go to home page will resolve Pso passage when user arrive 
                        referentials.Services = await Referential.Create(ServiceDescriptor.LISTE_SERVICES, true);

                        // Fetches all queued referentials in one call; each result with data
                        // replaces the matching property and flags a redraw.
                        ReferentialsData data = await ReferentialsUtils.GetAndUpdateReferentials(referentials);

                        if (data != null)
                        {
                            if (data.Bannieres?.Data != null)
                            {
                                Banners = data.Bannieres?.Data;
                                dataModification = true;
                            }
                            if (data.Prospectus?.Data != null)
                            {
                                ProspectusList = data.Prospectus?.Data;
                                dataModification = true;
                            }
                            if (data.BannieresJeu?.Data != null)
                            {
                                BannersGame = data.BannieresJeu?.Data;
                                dataModification = true;
                            }
                            // Assigning Compte here also updates the registration prompt and the
                            // card amount label through its setter.
                            if (data.Compte?.Data != null)
                            {
                                Compte = data.Compte?.Data;
                                dataModification = true;
                            }

                            //SUP-1429:Go to home page will resolve Pso passage when user arrive 
                            if (data.Services?.Data != null)
                            {
                                dataModification = true;
                            }
                        }
                    }

                    // Voucher count is loaded only for a known account, so a signed out user keeps
                    // the previous VoucherCount text.
                    if (App.AppContext.CurrentAccount != null)
                        await GetVouchersInfos();

                    IgnoreItemSource = false;

                    // Recomputes the store hours subtitle after data is loaded, in case the
                    // current store changed.
                    UpdateHeader();

                    // Only one message is sent per pass, however many parts changed.
                    if (dataModification)
                        Messenger.Default.Send(new DisplayDataOnHome());
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("HomePage - Error while getting Referential data - " + ex.Message);
                }

                var success = HomeInformation != null;

                // The PCE email incitation is checked only after a server pass, once
                // HomeInformation holds the fresh PCE status.
                if (forceServerData)
                    ShowIncicationPCEMailIfNeeded();

                return success;
            }
            finally
            {
                // After a server pass, starts loading the app context in the background when not
                // loaded yet; as this sits in finally it also runs after a cancelled or failed
                // pass.
                if (forceServerData && !App.AppContext.IsLoaded)
                    Task.Factory.StartNew(App.AppContext.Load).FireAndForget();
            }
        }

        /// <summary>
        /// Shows the PassJeunes incitation popin once all conditions hold: feature active, no
        /// "PassJeune" cache entry, upload service activated, no popin or modal already shown, and
        /// a current account whose status is Eligible.
        /// </summary>
        private void ShowIncicationPassJeunesIfNeeded()
        {
            string passJeunesisNotShow = CacheService.Current.GetStringValueIfExist("PassJeune");

            var navService = DependencyService.Get<NavigationService>();

            if (Features.IsFeatureActive(Features.Feature.PassJeunes) && passJeunesisNotShow == null && ServiceDescriptor.PASS_JEUNES_UPLOAD_DOCUMENT.IsActivated() && !navService.IsPopinDisplayed && !DependencyService.Get<NavigationService>().IsCurrentModal && App.AppContext.CurrentAccount != null && App.AppContext.CurrentAccount.CurrentPassJeunesStatus == AccountPersonalData.PassJeunesStatus.Eligible)
                DependencyService.Get<NavigationService>().PushPopin(new PassJeunesIncitationViewModel(),false);
        }

        /// <summary>
        /// Shows the PCE email popin when no popin or modal is displayed, an account exists and the
        /// PCE status has an ultimatum.
        /// </summary>
        private void ShowIncicationPCEMailIfNeeded()
        {
            //Show incite pce mail 
            if (!NavigationService.IsPopinDisplayed && !NavigationService.IsCurrentModal && App.AppContext.CurrentAccount != null)
            {
                if (HomeInformation?.PCEStatus != null && HomeInformation.PCEStatus.HasUltimatum)
                {
                    string noShowMessage = null;

                    // Step2 and Blocked each have a cache key that suppresses the popin; for any
                    // other status noShowMessage stays null, so the popin shows.
                    switch (HomeInformation.PCEStatus.Status)
                    {
                        case Models.Home.PCEStatusInformations.PCEStatus.Step2:
                            noShowMessage = CacheService.Current.GetStringValueIfExist("PCEStep2");
                            break;

                        case Models.Home.PCEStatusInformations.PCEStatus.Blocked:
                            noShowMessage = CacheService.Current.GetStringValueIfExist("PCEStepFinal");
                            break;
                    }

                    if (noShowMessage == null)
                    {
                        var pceIncitationPopinViewModel = new EmailIncitationPopinViewModel
                        {
                            CurrentStatus = HomeInformation.PCEStatus.Status
                        };

                        NavigationService.PushPopin(pceIncitationPopinViewModel, true);
                    }
                }
            }
        }
        /// <summary>
        /// Fills VoucherCount from the voucher list, read from cache or fetched; a null result
        /// leaves the previous text.
        /// </summary>
        private async Task GetVouchersInfos()
        {
            VoucherInfo voucherInfo = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<VoucherInfo>(ServiceDescriptor.LISTE_VOUCHER, ViewModelCancellationToken);

            if (voucherInfo == null)
                return;

            // Only accessible vouchers are counted.
            List<Voucher> vouchers = voucherInfo.Vouchers.Where((voucher) => voucher.VoucherIsAccessible).ToList();

            // One voucher uses the singular text, e.g. 3 vouchers use the plural text with 3, and
            // none gives an empty string.
            if (vouchers.Count == 1)
                VoucherCount = string.Format(TextResources.Home_TuileUtilisateur_SimpleBon, vouchers.Count());
            else if (vouchers.Any())
                VoucherCount = string.Format(TextResources.Home_TuileUtilisateur_MultipleBon, vouchers.Count());
            else
                VoucherCount = string.Empty;
        }

        /// <summary>
        /// Sends the tab change message before swapping the view so listeners update the selected
        /// tab along with the content.
        /// </summary>
        private void GoToMagasin()
        {
            Messenger.Default.Send(new CurrentTabPageChangedMsg { Tab = TabControl.Tabs.Magasin });
            NavigationService.ReplaceViewFromTabControl(TabControl.Tabs.Magasin, true);
        }

        /// <summary>
        /// The command parameter must be a prospectus item; its id, speed, title and validity are
        /// passed to the reader as string parameters.
        /// </summary>
        private void ProspectusTapped(object prospectusObject)
        {
            ListeProspectusItemResponse prospectusContent = (ListeProspectusItemResponse)prospectusObject;

            ProspectusReaderViewModel viewModel = new ProspectusReaderViewModel();
            viewModel.AddParameter("id", prospectusContent.Id.ToString());
            viewModel.AddParameter("vitesse", prospectusContent.Vitesse.ToString());
            viewModel.AddParameter("titre", prospectusContent.Titre);
            viewModel.AddParameter("validite", prospectusContent.Validite);
            NavigationService.PushViewFromTabControl(viewModel);

        }

        /// <summary>
        /// Time of the last banner tap, accepted or not, read by CanNavigate.
        /// </summary>
        private DateTime _lastTap;
        private string _fidelityCardAmountLabelForDisplay;
        private List<ListeProspectusItemResponse> _prospectusList;
        private string _voucherCount;
        private string _versionCode;
        private HomeInformation _homeInformation;
        private News[] _news;
        private List<Banner> _banners;
        private List<Banner> _bannersGame;
        private AccountPersonalData _compte;

        /// <summary>
        /// Debounced with CanNavigate, then opens the banner URL with its label; any exception,
        /// such as a wrong parameter type, is logged and ignored.
        /// </summary>
        private void BannerTapped(object obj)
        {
            try
            {
                if (!CanNavigate())
                    return;

                Banner info = (Banner)obj;
                NavigationService.OpenWebUrl(info.Url, info.Libelle, info.OpenInWebView);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("HomePage - BannerTapped launch uri: " + ex.Message);
            }
        }

        /// <summary>
        /// Same handling as BannerTapped, with its own log text for game banners.
        /// </summary>
        private void BannerGameTapped(object obj)
        {
            try
            {
                if (!CanNavigate())
                    return;

                Banner info = (Banner)obj;
                NavigationService.OpenWebUrl(info.Url, info.Libelle, info.OpenInWebView);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("HomePage - BannerGameTapped launch uri: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops the carousel and opens the news URL outside the app; an invalid or null URL throws
        /// and is ignored.
        /// </summary>
        private void NavigateToNews(News newsItem)
        {
            try
            {
                AutoSwipping = false;
                Device.OpenUri(new Uri(newsItem.UrlNavigation));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches before attaching the finish handler so repeated appearances do not add it
        /// twice.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            FillFidelityCardViewModel.RegisterFidAndAnimationFinish -= HomeViewModel_RegisterFidAndAnimationFinish;
            FillFidelityCardViewModel.RegisterFidAndAnimationFinish += HomeViewModel_RegisterFidAndAnimationFinish;

            // A store change reruns the cache pass so the header and lists follow the new store.
            Messenger.Default.Register<CurrentMagasinUpdatedMsg>(this, async (magasinUpdateMessage) =>
            {
                await LoadData();
            });

            // Account updates and card deletion both reload through UpdateForFidelityStateChanged.
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, async (obj) => await UpdateForFidelityStateChanged());
            Messenger.Default.Register<FidelityCardDeletedMsg>(this, async (obj) => await UpdateForFidelityStateChanged());

            // On connectivity change the card amount label is recomputed on the UI thread, since
            // the message may arrive on another thread.
            Messenger.Default.Register<string>("ConnectivityChanged", (obj) =>
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
                        FidelityCardAmountLabelForDisplay = MonCompteViewModel.GetFidelityCardAmountLabel(Compte);
                });
            });
        }

        /// <summary>
        /// Applies the current account first so the registration prompt updates even before app
        /// initialization; the device login update, full server reload and statistic resend happen
        /// only once the app is initialized.
        /// </summary>
        private async Task UpdateForFidelityStateChanged()
        {
            Compte = App.AppContext.CurrentAccount;

            if (!App.AppContext.IsInitialized)
                return;

            // The device info is updated for login only when both a card number and an account
            // exist, using the card number and the first name.
            if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber) && Compte != null)
            {
                NorlavexService norlavexService = DependencyService.Get<NorlavexService>();
                norlavexService.UpdateDeviceInfoForLogin(App.AppContext.FidelityCardNumber, Compte.FirstName);
            }

            await LoadData(true);

            ResendStatistic();
        }

        /// <summary>
        /// Undoes every subscription made in OnAppearing so a hidden page does not reload on
        /// messages.
        /// </summary>
        public override void OnDisappearing(bool mustPersist = false)
        {
            AutoSwipping = false;
            FillFidelityCardViewModel.RegisterFidAndAnimationFinish -= HomeViewModel_RegisterFidAndAnimationFinish;
            Messenger.Default.Unregister(this);
            Messenger.Default.Unregister<string>("ConnectivityChanged");

            base.OnDisappearing(mustPersist);
        }

        /// <summary>
        /// Returns false when the previous tap was under 1550 ms ago; the tap time is stored even
        /// when rejected, so taps at 0, 1000 and 2000 ms are all refused after the first, and one
        /// at 2600 ms would pass.
        /// </summary>
        private bool CanNavigate()
        {
            DateTime currentTap = DateTime.Now;
            var diff = currentTap - this._lastTap;
            this._lastTap = currentTap;
            if (diff.TotalMilliseconds < TapNavigationDelay)
                return false;
            return true;
        }

        /// <summary>
        /// Without a current store the subtitle is left as it was; exceptions while reading hours
        /// are caught so a bad schedule cannot break the load.
        /// </summary>
        private void UpdateHeader()
        {
            Models.Magasin.Magasin magasin = App.AppContext.CurrentMagasin;
            if (magasin == null)
                return;

            try
            {
                if (magasin.Horaires != null)
                {
                    // Exceptional hours for today take precedence over the weekly schedule; today
                    // is matched by day of year, and Single throws if two entries match, which the
                    // catch absorbs.
                    if (magasin.HorairesExceptionnels != null && magasin.HorairesExceptionnels.Any((horaire) => horaire.Date != null && horaire.Date.Value.DayOfYear == DateTime.Now.DayOfYear))
                        FormatOpenOrCloseWithHoraire(magasin.HorairesExceptionnels.Single((horaire) => horaire.Date != null && horaire.Date.Value.DayOfYear == DateTime.Now.DayOfYear));
                    else
                    {
                        // Every entry flagged IsToday is formatted in turn, so the last matching
                        // one sets the subtitle.
                        foreach (Horaire horaire in magasin.Horaires)
                        {
                            if (horaire.IsToday)
                                FormatOpenOrCloseWithHoraire(horaire);
                        }
                    }
                }

                RaisePropertyChanged(() => MagasinName);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
        /// <summary>
        /// With opening 09:00, closing 19:30 and now 14:00, the start has passed and the end has
        /// not, so the closing text gets "19" and "30"; at 08:00 the opening text shows, and after
        /// 19:30 the closed text shows.
        /// </summary>
        private void FormatOpenOrCloseWithHoraire(Horaire horaire)
        {
            if (horaire.HoraireDebut != null)
            {
                if (horaire.HoraireDebut.Value.TotalMinutes > DateTime.Now.TimeOfDay.TotalMinutes)
                    SubTitle = string.Format(TextResources.Home_Horaire_OuvreA, horaire.HoraireDebut.Value.Hours.ToString("00"), horaire.HoraireDebut.Value.Minutes.ToString("00"));
                else if (horaire.HoraireFin != null && horaire.HoraireFin.Value.TotalMinutes > DateTime.Now.TimeOfDay.TotalMinutes)
                    SubTitle = string.Format(TextResources.Home_Horaire_FermeA, horaire.HoraireFin.Value.Hours.ToString("00"), horaire.HoraireFin.Value.Minutes.ToString("00"));
                else
                    SubTitle = TextResources.Home_Horaire_Fermeture;
            }
            else if (horaire.HoraireFin != null && horaire.HoraireFin.Value.TotalMinutes > DateTime.Now.TimeOfDay.TotalMinutes)
                SubTitle = string.Format(TextResources.Home_Horaire_FermeA, horaire.HoraireFin.Value.Hours.ToString("00"), horaire.HoraireFin.Value.Minutes.ToString("00"));
            else
                SubTitle = TextResources.Home_Horaire_Fermeture;

            // Stores the subtitle with today's date so a new view model can reuse it in its
            // constructor the same day.
            App.AppContext.CurrentHoraireComputed = DateTime.Today;
            App.AppContext.CurrentHoraire = SubTitle;
        }

        /// <summary>
        /// Stops the carousel and shows the tapped news item in a popin.
        /// </summary>
        private void TapImage(News news)
        {
            AutoSwipping = false;

            NewsPopupViewModel newsViewModel = new NewsPopupViewModel();
            newsViewModel.News = news;
            NavigationService.PushPopin(newsViewModel, false);
        }

        private void ShowAllProspectus()
        {
            NavigationService.PushViewFromTabControl<ProspectusListViewModel>();
        }

        private void ShowAllUnivers()
        {
            NavigationService.PushViewFromTabControl<RayonsListViewModel>();
        }

        private void ShowMaSelection()
        {
            NavigationService.PushViewFromTabControl<MaSelectionListViewModel>();
        }

        /// <summary>
        /// Goes straight to the single featured product when the market holds only that one; this
        /// and ShowProductMarket both read HomeInformation, so it must be loaded.
        /// </summary>
        private void ShowMarket()
        {
            //S'il n'y a aucun produit dans le market ET au moins un produit mis en avant, le produit mis en avant est unique
            if (HomeInformation.HasUniqueSelectionMarche)
                ShowProductMarket();
            else
                NavigationService.PushViewFromTabControl<MarcheMainViewModel>();
        }

        /// <summary>
        /// Opens the detail of the featured market product by its unique id and marks it as opened
        /// from home with the "True" parameter.
        /// </summary>
        private void ShowProductMarket()
        {
            MarcheDetailViewModel viewModel = new MarcheDetailViewModel();
            viewModel.AddParameter("id", HomeInformation.ProductFromMarket.ProductUniqueId.ToString());
            viewModel.AddParameter("FromHome", true.ToString());

            NavigationService.PushViewFromTabControl(viewModel);
        }

        private Task GoToRegisterFidelityCardAsync()
        {
            // Cas pour modifier numero de carte fidélité
            return NavigationService.PushModal<RegisterFidelityCardViewModel>(true);
        }

        private void GoToMyAccount()
        {
            NavigationService.PushViewFromTabControl<MonCompteViewModel>();
        }

        private void GoToGames()
        {
            NavigationService.PushViewFromTabControl<JeuxViewModel>();
        }

        private void ShowFastPass(object obj)
        {
            NavigationService.PushViewFromTabControl<FastPassViewModel>();
        }

        /// <summary>
        /// Scan purchase opens a device specific scanner on MC18 devices, and the in app scanner
        /// modal on others.
        /// </summary>
        private void ShowScanAchat(object obj)
        {
            if (App.AppContext.IsMc18)
                DependencyService.Get<ILaunchScanAchatForMC18>().LaunchScanAchat();
            else
                NavigationService.PushModal<ScanAchatViewModel>(true);
        }

        private void ShowFileAttente()
        {
            NavigationService.PushViewFromTabControl<FilesAttenteViewModel>();
        }

        /// <summary>
        /// Opens the terms with the home case so the terms view knows where it was opened from.
        /// </summary>
        private void ShowTermsAndConditions()
        {
            TermsAndCondtionsViewModel viewModel = new TermsAndCondtionsViewModel();
            viewModel.AddParameter("case", TermsAndCondtionsViewModel.TermsCase.CGU_HOME.ToString());

            NavigationService.PushModal(viewModel, true);
        }

        /// <summary>
        /// Passes the current PCE status to the mandatory email modal; it needs HomeInformation and
        /// its PCE status to be loaded.
        /// </summary>
        private Task ShowPCEMailRequestAsync()
        {
            var pceMailRequest = new EmailMandatoryViewModel { CurrentStatus = HomeInformation.PCEStatus.Status };
            return NavigationService.PushModal(pceMailRequest, true);
        }

        /// <summary>
        /// Shows the fidelity card number from the app context in a full screen modal.
        /// </summary>
        private Task GoToFullScreen()
        {
            var fullVm = new FullscreenFidelityCardViewModel { FidelityCardNumber = App.AppContext.FidelityCardNumber };
            return NavigationService.PushModal(fullVm, false);
        }
    }
}
