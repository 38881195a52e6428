using Bill.Controls.Images;
using Bill.Core;
using Bill.Models.Magasin;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.DeviceInfo;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.ModeNormal;
using Bill.UI.OnBoarding;
using Bill.ViewModels;
using FFImageLoading;
using FFImageLoading.Config;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using CrashesMonitorService = Bill.Services.CrashesMonitorService;

namespace Bill
{
    public partial class App : Application
    {
        public NotificationService NotificationService => DependencyService.Get<NotificationService>();

        public static EventHandler StartSplashAnimationOnAndroid;
        public static bool SplashAnimationOnAndroidAlreadyExecuted;

        public App(bool isMc18 = false, string _magasinNumberForMc18 = "", string _cardNumberForMc18 = "")
        {
            InitializeComponent();

            // Crash monitoring is started only outside terminal mode.
            if (!isMc18)
                CrashesMonitorService.Initialize();

            RegisterViews();

            AppContext = new AppContext(isMc18);

            Messenger.Default.Register<ServiceDescriptor>(this, descriptor =>
            {
                // Runs on a worker thread so the messenger callback returns without waiting for
                // the change.
                Task.Run(async () => { await ServiceDescriptorChange(descriptor); });
            });

            // Image HTTP timeouts take whole seconds; the cast truncates, so 7.9 s becomes 7.
            ImageService.Instance.Initialize(new Configuration()
            {
                HttpReadTimeout = (int)WebImage.DownloadTimeout.TotalSeconds,
                HttpHeadersTimeout = (int)WebImage.DownloadTimeout.TotalSeconds,
                HttpClient = HttpService.HttpClient
            });

            #region initialisation des factories
            // Records the id of the constructing thread, taken here as the UI thread.
            ThreadHelper.Initialize(System.Environment.CurrentManagedThreadId);
            #endregion

            if (isMc18)
            {
                global::Bill.Core.Logger.WriteLog("\\\\\\\\\\*********** MC 18 MODE ACTIVE *************///////");
                // Set before the onboarding check so terminal mode fetches the token for this card
                // and store.
                AppContext.FidelityNumberForMc18 = _cardNumberForMc18;
                AppContext.IdMagasin = _magasinNumberForMc18;
            }

            // New users go to onboarding; terminal mode always skips this check and goes straight
            // to the token and main tabs.
            if (!isMc18 && !IsDataContextReadyAsync())
            {
                //on sauvegarde la version mobile dans le cache pour ne pas boucler si l'onboardind ne se termine pas
                CacheService.Current.UpdateCurrentCacheMobileVersion();

                //onBoarding
                DependencyService.Get<NavigationService>().PushRoot<OnBoardingPresentationViewModel>();
            }
            else
                InitializeAndPushApp();

            var statisticsService = DependencyService.Get<StatisticsService>();
            statisticsService.StatisticsEnabled = true;

            // Désactive la navigation persistante de la nav bottom
            var navService = DependencyService.Get<NavigationService>();
            navService.ActivatePersistentTabNavigation = false;

            // Every connectivity change is broadcast as the plain string "ConnectivityChanged" on
            // the default messenger.
            Connectivity.ConnectivityChanged += (sender, e) =>
            {
                Messenger.Default.Send("ConnectivityChanged");
            };

            // Screens send the errors they show as DisplayMsg; the app shows each in an alert.
            Messenger.Default.Register<Tools.Messages.Msg.DisplayMsg>(this, message => Helpers.MessageHelper.DisplayError(message.Title, message.Message));
        }

        private void InitializeAndPushApp()
        {
            string errorMessageToDisplay = null;
            // Blocks until the token call ends so the main tabs are pushed after it; a non-null
            // result is an error message shown after the push.
            AsyncHelper.RunSync(async () => errorMessageToDisplay = await AppContext.GetTokenAsync());

            DependencyService.Get<NavigationService>().PushRoot<MainTabControlViewModel>();
            
            if (errorMessageToDisplay != null)
                Helpers.MessageHelper.DisplayError("Pas de connexion", errorMessageToDisplay);
        }

        /// <summary>
        /// 🛑🛑 aTTeNTiON !!!!! ⚠️⚠️ c'est l'application principale Bill Mobile qui désérialise le singleton Settings
        /// je détruis donc le singleton de l'application Bill Mobile pour forcer la désérialisation 
        /// le bug c'était d'avoir les mêmes environnements de démarrage entre Bill Mobile et Bill MC 18
        /// </summary>
        public void RefreshDataForMC18(string magasinNumberForMc18, string cardNumberForMc18)
        {
            // Rebuilds the context only when no account is loaded or the card differs; calling
            // again with the same card and a loaded account does nothing.
            if (AppContext.CurrentAccount == null || AppContext.FidelityCardNumber != cardNumberForMc18)
            {
                AppContext = new AppContext(true);
                AppContext.FidelityNumberForMc18 = cardNumberForMc18;
                AppContext.IdMagasin = magasinNumberForMc18;
                
                InitializeAndPushApp();
                
            }
        }

        /// <summary>
        /// Despite the name, this runs synchronously and blocks on async calls. Returns true only
        /// when a config is cached and a store code is known, either from the context or fetched.
        /// </summary>
        private bool IsDataContextReadyAsync()
        {
            // The mock-config purge is skipped on devices where IsGalmetroDevice returns true.
            if (!DependencyService.Get<DeviceInfoService>().IsGalmetroDevice())
            {
                //si la config est la config mock on supprime toutes les données
                if (CacheService.Current.GetStringValueIfExist("CURRENT_CONFIG_KEY") == ConfigurationSettings.MOCK_CONFIG)
                {
                    // Cached mock data is cleared before returning false, so onboarding starts
                    // from an empty cache.
                    AsyncHelper.RunSync(async () => await CacheService.Current.ClearOldVersionData(true));
                    AppContext.SetTokenAsync(null);
                    return false;
                }
            }
            var magasinCode = AppContext.IdMagasin;

            // With no store in the context, store and account info are fetched; a null result
            // leaves the code empty and sends the user to onboarding.
            if (string.IsNullOrEmpty(magasinCode))
            {
                Magasin magasinData = null;
                AsyncHelper.RunSync(async () => magasinData = await AppService.UpdateMagasinAndAccountInfo());

                magasinCode = magasinData?.Id;
            }

            return !string.IsNullOrEmpty(AppContext.Config) && !string.IsNullOrEmpty(magasinCode);
        }

    }
}
