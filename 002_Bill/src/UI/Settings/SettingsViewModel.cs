/*
 * Backs the settings screen, which covers notification preferences, keep-screen-on, location
 * permission state, the version line, fidelity card removal, developer tools, and links to legal,
 * support and tutorial pages. The constructor fills the switches from the local cache without
 * awaiting. Each appearance builds the version line, checks location permission and, when online,
 * reloads preferences from the server. Notification switches forward changes to
 * NotificationService only after a server load has opened IsNotificationToogleEnabled. A
 * BackFromBackground handler is attached on appearing and detached on disappearing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bill.Controls.Containers;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Models.Settings;
using Bill.Services;
using Bill.Services.Abstract;
using Bill.Services.DeviceInfo;
using Bill.Services.PaiementMobile;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.CGU;
using Bill.UI.Coupons;
using Bill.UI.OnBoarding;
using Bill.UI.Scan;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Bill.UI.CGU.TermsAndCondtionsViewModel;

namespace Bill.UI.Settings
{
    public class SettingsViewModel : ViewModelExtended
    {
        /// <summary>
        /// Cache key for the keep-screen-on choice; the scan screen reads the same key. The two
        /// notification keys match setting keys returned by the server.
        /// </summary>
        public const string AUTOSTANDBY = "MISE_EN_VEILLE";
        public const string PROMOOFFERSNOTIFICATIONS = "NOTIFICATION_PROMO";
        public const string GAMESNOTIFICATIONS = "NOTIFICATION_JEU";

        #region commands

        /// <summary>
        /// Each command property builds a new command object on every read.
        /// </summary>
        public CommandAsync DeleteFidelityCardCmd => new CommandAsync(DeleteFidelityCard);

        public Command OpenAlloTormeliaCmd => new Command(OpenAlloTormelia);

        public CommandAsync OpenTermsAndConditionsCommand => new CommandAsync(OpenTermsAndConditions);

        public Command OpenTutorialCmd => new Command(OpenTutorial);

        public Command OpenSettingsCmd => new Command(OpenSettings);

        public CommandAsync OpenArticle5Command => new CommandAsync(OpenArticle5);

        /// <summary>
        /// Filled only by a server load. Until then the support page is opened with null.
        /// </summary>
        private string alloTormeliaUrl = null;

        /// <summary>
        /// Read from the platform service on every access rather than stored, so
        /// UpdateFromBackground only needs to raise a change notification.
        /// </summary>
        public bool IsNotificationEnabled
        {
            get
            {
                var notificationConfiguration = DependencyService.Get<INotificationConfiguration>();
                return notificationConfiguration.IsNotificationEnabled();
            }
        }

        private bool _isGeolocEnabled;

        public bool IsGeolocEnabled
        {
            get => _isGeolocEnabled;
            set => Set(() => IsGeolocEnabled, ref _isGeolocEnabled, value);
        }

        private bool autoStandby;

        public bool AutoStandby
        {
            get { return autoStandby; }
            set
            {
                // Set returns true only on an actual change, so the cache is written only then.
                // The cached value is later read back with Convert.ToBoolean.
                if (Set(() => AutoStandby, ref autoStandby, value))
                    CacheService.Current.AddValueString(AUTOSTANDBY, value);
            }
        }

        private bool _gotWallet;

        public bool GotWallet
        {
            get => _gotWallet;
            set => Set(() => GotWallet, ref _gotWallet, value);
        }

        /// <summary>
        /// Gate for pushing notification changes to the server, and it stays false until
        /// LoadAsync(true) finishes. Cache values and the values assigned during the first server
        /// load therefore reach the switches without registering; later changes do register.
        /// </summary>
        private bool _isNotificationToogleEnabled;

        public bool IsNotificationToogleEnabled
        {
            get => _isNotificationToogleEnabled;
            set => Set(() => IsNotificationToogleEnabled, ref _isNotificationToogleEnabled, value);
        }

        private bool promoOffersNotifications;

        public bool PromoOffersNotifications
        {
            get { return promoOffersNotifications; }
            set
            {
                // Registers under the Bons origin only when the value changed and the gate is
                // open. The games and mobile-payment switches follow the same pattern with their
                // own origins.
                if (Set(() => PromoOffersNotifications, ref promoOffersNotifications, value) && IsNotificationToogleEnabled)
                {
                    DependencyService.Get<NotificationService>().RegisterNotificationAsync(NotificationRegisterOrigin.Bons, promoOffersNotifications);
                }
            }
        }

        private bool gamesNotifications;

        public bool GamesNotifications
        {
            get { return gamesNotifications; }
            set
            {
                if (Set(() => GamesNotifications, ref gamesNotifications, value) && IsNotificationToogleEnabled)
                {
                    DependencyService.Get<NotificationService>().RegisterNotificationAsync(NotificationRegisterOrigin.Weko, gamesNotifications);
                }
            }
        }

        private bool paiementMobileNotifications;

        public bool PaiementMobileNotifications
        {
            get { return paiementMobileNotifications; }
            set
            {
                if (Set(() => PaiementMobileNotifications, ref paiementMobileNotifications, value) && IsNotificationToogleEnabled)
                {
                    DependencyService.Get<NotificationService>().RegisterNotificationAsync(NotificationRegisterOrigin.PaiementMobile, paiementMobileNotifications);
                }
            }
        }

        public Command ClearCacheCmd => new Command(async () => await ClearCache());

        public Command SendTokenCmd => new Command(async () => await SendToken());

        private bool isAccountLoaded;

        public bool IsAccountLoaded
        {
            get { return isAccountLoaded; }
            set { Set(() => IsAccountLoaded, ref isAccountLoaded, value); }
        }


        private bool isDeletingCard;

        public bool IsDeletingCard
        {
            get { return isDeletingCard; }
            set { Set(() => IsDeletingCard, ref isDeletingCard, value); }
        }

        private bool showDevSection;

        public bool ShowDevSection
        {
            get { return showDevSection; }
            set { Set(() => ShowDevSection, ref showDevSection, value); }
        }

        private bool showFidelityCardSection;

        public bool ShowFidelityCardSection
        {
            get { return showFidelityCardSection; }
            set { Set(() => ShowFidelityCardSection, ref showFidelityCardSection, value); }
        }

        private AccountPersonalData _compte;
        public AccountPersonalData Compte
        {
            get => _compte;
            set
            {

                // A non-null account marks the account as loaded and shows the card section only
                // when a card number is known. Null hides the section but leaves IsAccountLoaded
                // as it was.
                Set(() => Compte, ref _compte, value);
                if (_compte != null)
                {
                    IsAccountLoaded = true;
                    if (!string.IsNullOrEmpty(App.AppContext.FidelityCardNumber))
                    {
                        ShowFidelityCardSection = true;
                    }
                }
                else
                {
                    ShowFidelityCardSection = false;
                }
            }
        }

        private string _appVersionLong;
        public string AppVersionLong
        {
            get => _appVersionLong;
            private set { Set(() => AppVersionLong, ref _appVersionLong, value); }
        }

        private string _serveurVersion;
        public string ServeurVersion
        {
            get => _serveurVersion;
            private set { Set(() => ServeurVersion, ref _serveurVersion, value); }
        }

        /// <summary>
        /// Hidden when the app context reports IsMc18.
        /// </summary>
        public bool DisplayAlloTormelia => !App.AppContext.IsMc18;
        #endregion


        #region methods
        /// <summary>
        /// Clears the current account and the whole cache first, then asks for confirmation. Only a
        /// positive answer clears the developer cache and ends the process. Declining leaves the
        /// data cleared while the app keeps running.
        /// </summary>
        private async Task ClearCache()
        {
            IsLoaded = false;
            IsLoading = true;
            await App.AppContext.ClearCurrentAccountAsync();
            await CacheService.Current.ClearCacheAsync(null, true);
            MessageHelper.DisplayConfirmation("Vider le cache", "Le cache a été vidé.", (response) =>
            {
                if (response)
                {
                    DependencyService.Get<NorlavexService>().ClearDevCache();
                    DependencyService.Get<IDeviceInfo>().KillApp();
                }
            });

        }

        /// <summary>
        /// Opens the platform mail composer with the app token in the body. Failures, including
        /// devices without mail support, are only logged.
        /// </summary>
        private async Task SendToken()
        {
            var message = new EmailMessage
            {
                Subject = $"Dev Debug - Ixnelia Token",
                Body = $"Token de l'application Ixnelia: {App.AppContext.Token}"
            };
            try
            {
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                Logger.WriteLog("Email not supported on this device");
            }
            catch (Exception ex)
            {
                Logger.WriteLog("An unknown error occured while sending an Email " + ex);
            }
        }

        public SettingsViewModel() : base(StatisticsInfo.Modules.Settings)
        {
            // Assigning through the property applies the card-section rules of the Compte setter.
            Compte = App.AppContext.CurrentAccount;

            // Developer tools appear only when IsGalmetroDevice returns true.
            ShowDevSection = DependencyService.Get<DeviceInfoService>().IsGalmetroDevice();

            // Starts a cache-only load without awaiting it. Server values arrive later through
            // OnAppearingAsync.
            if (!IsLoaded)
                LoadAsync(false).FireAndForget();
        }

        private void OpenSettings()
        {
            DependencyService.Get<INotificationConfiguration>().GoToSetting();
        }

        public override async Task OnAppearingAsync()
        {
            var deviceInfo = DependencyService.Get<DeviceInfoService>();

            var deviceAndConnectInfo = "";
            // Takes the first 8 characters of the device id, so the id needs at least 8 or
            // Substring throws. It then appends -W for Wi-Fi, else -M for cellular, else nothing;
            // Wi-Fi wins when both are present. An id starting abcdef12 on Wi-Fi gives abcdef12-W.
            deviceAndConnectInfo += deviceInfo.GetDeviceId().Substring(0, 8);
            if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
            {
                deviceAndConnectInfo += "-W";
            }
            else if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Cellular))
            {
                deviceAndConnectInfo += "-M";
            }
            
            // Removing before adding keeps a single subscription however often the page appears.
            App.AppContext.BackFromBackground -= UpdateFromBackground;
            App.AppContext.BackFromBackground += UpdateFromBackground;
            // The cached server version string is placed between the app version with its build
            // code and the device suffix.
            var additionnalVersionString = await DependencyService.Get<CRCCacheService>().Get<string>(ServiceDescriptor.GET_VERSION_SERVEUR);
            AppVersionLong = $"Version {deviceInfo.GetAppVersion()} ({deviceInfo.GetAppVersionCode()}) {additionnalVersionString} {deviceAndConnectInfo}";

            await CheckGeolocPermission();
            
            // When offline, the cache values from construction stay and the notification gate
            // stays closed.
            if (IsNetworkConnected)
                await LoadAsync(true);

        }

        /// <summary>
        /// Re-reads notification and location state when the app returns to the foreground.
        /// </summary>
        private void UpdateFromBackground(object sender, EventArgs e)
        {
            RaisePropertyChanged("IsNotificationEnabled");
            CheckGeolocPermission().FireAndForget();
        }

        /// <summary>
        /// With forceServer, fetches settings through the CRC cache service and maps only the promo
        /// and games keys, skipping null keys and ignoring others. A value that is not a boolean
        /// string makes Convert.ToBoolean throw. The support URL is replaced only when the server
        /// sends one. Without forceServer, values come from the local cache, where a missing entry
        /// reads as false. Both paths then check the wallet when the mobile-payment feature is
        /// active.
        /// </summary>
        public async Task LoadAsync(bool forceServer)
        {

            if (forceServer)
            {
                IsLoading = true;

                var setting = await DependencyService.Get<CRCCacheService>().FetchAsync<Bill.Models.Settings.Settings>(ServiceDescriptor.GET_SETTINGS, ViewModelCancellationToken);


                if (setting != null && setting.MSettings != null)
                    foreach (var param in setting.MSettings)
                    {
                        string key = param.Key;
                        if (key != null)
                        {
                            switch (key)
                            {

                                case PROMOOFFERSNOTIFICATIONS:
                                    PromoOffersNotifications =
                                        Convert.ToBoolean(param.Value);
                                    break;

                                case GAMESNOTIFICATIONS:
                                    GamesNotifications =
                                        Convert.ToBoolean(param.Value);
                                    break;

                            }
                        }
                    }

                if (setting?.AlloTormeliaURL != null)
                {
                    alloTormeliaUrl = setting.AlloTormeliaURL;
                }

                IsLoading = false;
            }
            else
            {
                // The games preference is read from the Grattage key, falling back to the Weko key
                // when that entry is absent.
                string isChecked = CacheService.Current.GetStringValueIfExist("AcceptNotification" + NotificationRegisterOrigin.Grattage.ToString());
                if (isChecked == null)
                    isChecked = CacheService.Current.GetStringValueIfExist("AcceptNotification" + NotificationRegisterOrigin.Weko.ToString());
                GamesNotifications = Convert.ToBoolean(isChecked);

                isChecked = CacheService.Current.GetStringValueIfExist("AcceptNotification" + NotificationRegisterOrigin.Bons.ToString());
                PromoOffersNotifications = Convert.ToBoolean(isChecked);

                isChecked = CacheService.Current.GetStringValueIfExist(AUTOSTANDBY);
                AutoStandby = Convert.ToBoolean(isChecked);
            }

            if (Features.IsFeatureActive(Features.Feature.PaiementMobileFull))
            {
                var res = await DependencyService.Get<PaiementMobileService>().WalletExist(true);
                // A null wallet answer returns here and skips the gate and IsLoaded below.
                if (res == null)
                    return;
                GotWallet = (bool)res;
                if (GotWallet)
                {
                    var isChecked = CacheService.Current.GetStringValueIfExist("AcceptNotification" + NotificationRegisterOrigin.PaiementMobile.ToString());
                    PaiementMobileNotifications = Convert.ToBoolean(isChecked);
                }
            }

            // Only a server load opens the notification gate, and only once the switches hold
            // server values.
            if (forceServer) IsNotificationToogleEnabled = true;
            IsLoaded = true;
        }

        private async Task DeleteFidelityCard()
        {
            // Asks the user to confirm before checking connectivity. When offline, it shows an
            // error and deletes nothing.
            if (await Application.Current.MainPage.DisplayAlert(TextResources.Reglages_PopUp_SupprimerTitre, TextResources.Reglages_PopUp_SupprimerDescription, TextResources.Reglages_PopUp_SupprimerOui, TextResources.Reglages_PopUp_SupprimerAnnuler))
            {
                if (!IsNetworkConnected)
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Desole, TextResources.Commun_PasDeConnexion_Description);
                    return;
                }
                await DeleteFidelityCardAsync();
            }
        }

        private async Task DeleteFidelityCardAsync()
        {
            // The busy flag is raised and lowered on the UI thread. It is lowered whether or not
            // the request succeeded.
            ThreadHelper.InvokeOnUIThread(() => IsDeletingCard = true);
            // The payload carries the referential list refreshed for logout. On success, the same
            // list is updated with the response data.
            var payload = new RemoveFidelityCardPayload
            {
                Referentials = ReferentialList.RefreshReferentialsForLogout()
            };
            // handleErrorCodes false leaves error responses to this method. A null or unsuccessful
            // response only lowers the busy flag.
            var response = await DependencyService.Get<HttpService>().Post<RemoveFidelityCardResponse>(ServiceDescriptor.MON_COMPTE_SUPPRIMER_CARTE, payload, handleErrorCodes: false);
            if (response != null && response.IsSuccessfull())
            {
                await ReferentialsUtils.UpdateReferentials(payload.Referentials, response.Data);
                // Clearing Compte hides the card section before services are cleared for logout.
                // The home tab is then announced and shown on the main thread.
                Compte = null;
                await App.AppContext.ClearServicesOnLogoutAsync();
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messenger.Default.Send<CurrentTabPageChangedMsg>(new CurrentTabPageChangedMsg { Tab = TabControl.Tabs.Accueil });
                    NavigationService.ReplaceViewFromTabControl(TabControl.Tabs.Accueil);
                });
            }
            ThreadHelper.InvokeOnUIThread(() => IsDeletingCard = false);
        }

        void OpenAlloTormelia()
        {
            // Passes alloTormeliaUrl as it stands, which is null if no server load has supplied
            // it.
            NavigationService.PushViewFromTabControl(new AlloTormeliaDataViewModel(alloTormeliaUrl, TextResources.Reglages_Support_AlloTormelia));
           
        }

        private async Task OpenArticle5()
        {
            // Both terms commands open the same view model and differ only in the case parameter.
            var termsVM = new TermsAndCondtionsViewModel();
            termsVM.AddParameter("case", TermsCase.Article_5.ToString());
            await NavigationService.PushModal(termsVM);

        }

        private async Task OpenTermsAndConditions()
        {
            var termsVM = new TermsAndCondtionsViewModel();
            termsVM.AddParameter("case", TermsCase.CGU_HOME.ToString());
            await NavigationService.PushModal(termsVM);
        }

        void OpenTutorial()
        {
            NavigationService.PushViewFromTabControl<TutorialViewModel>();
        }

        public async Task CheckGeolocPermission()
        {
            // The permission check runs on the main thread. Only Granted counts as enabled; every
            // other status gives false.
            var status = await MainThread.InvokeOnMainThreadAsync<bool>(async () =>
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                return status == PermissionStatus.Granted;
            });
            IsGeolocEnabled = status;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Detaches the handler attached in OnAppearingAsync.
            App.AppContext.BackFromBackground -= UpdateFromBackground;
        }

        #endregion

    }
}
