/*
 * Runs the Forms app in its single activity and routes the intents it receives. OnCreate
 * initialises Forms, the SDK and the platform services, and only then builds App. It picks
 * terminal mode only when both the store and card extras are non-empty. Because of the SingleTask
 * launch mode, later intents arrive in OnNewIntent, where a store and card refresh the running
 * App. Both paths then pass the intent to OpenNotification, which acts only when the notification
 * type extra is present.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Bill.Services;
using Bill.Services.Abstract;
using Bill.Services.ActionForSocialNetwork;
using Bill.Services.DeviceInfo;
using Bill.Services.PaiementMobile;
using Bill.Tools.Framework;
using Com.Solnero.Sdk;
using VelraDor.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Bill.Droid
{
    /// <summary>
    /// The app's one activity. A store terminal launches it with a store and a card (terminal
    /// mode) and hands it another card later; app links and opened notifications reach it too.
    /// </summary>
    [Activity(Label = "Tormelia", MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "tormeliaheyo")]
    public class MainActivity : FormsAppCompatActivity
    {
        // The terminal's launch extras.
        public const string MagasinExtra = "NO_MAGASIN";
        // Terminal mode needs both this and MagasinExtra.
        public const string CarteExtra = "NO_CARTE_FIDELITE";

        // The extras of a push notification the user opens.
        public const string NotificationTypeExtra = "typeAction";
        // The store and message extras are read only when the type extra is present.
        public const string NotificationMagasinExtra = "shopId";
        public const string NotificationMessageExtra = "message";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Forms.Init runs before the App is created and loaded.
            Forms.Init(this, savedInstanceState);
            SDKDroidSpecific.Initialize();
            // The services are registered before new App() runs, so DependencyService can already
            // resolve them while App is being built.
            RegisterPlatformServices();
            App.Density = Resources.DisplayMetrics.Density;
            // The width is in density-independent units; for example, 1080 px at density 2.625
            // gives about 411.4.
            App.ScreenWidth = Resources.DisplayMetrics.WidthPixels / App.Density;

            string magasin = Intent.GetStringExtra(MagasinExtra), carte = Intent.GetStringExtra(CarteExtra);
            // If either extra is missing or empty, the normal app starts rather than terminal
            // mode.
            var app = string.IsNullOrEmpty(magasin) || string.IsNullOrEmpty(carte) ? new App() : new App(true, magasin, carte);
            LoadApplication(app);

            // The push plugin hands its token now and again whenever it gets a new one.
            GALVONIX.Get(this).GetPushToken(new SdkCallback(token => app.NotificationService.SendTokenToServer(token, "ANDROID").FireAndForget()));
            // The launch intent may itself come from an opened notification, so it is checked just
            // like later intents.
            OpenNotification(Intent);
        }

        // With SingleTask, a launch that finds the activity already running arrives here instead
        // of creating a new activity.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            string magasin = intent.GetStringExtra(MagasinExtra), carte = intent.GetStringExtra(CarteExtra);
            // Both extras are required here too, as at launch. The running App is refreshed rather
            // than replaced.
            if (!string.IsNullOrEmpty(magasin) && !string.IsNullOrEmpty(carte))
                ((App)Xamarin.Forms.Application.Current).RefreshDataForMC18(magasin, carte);
            OpenNotification(intent);
        }

        static void OpenNotification(Intent intent)
        {
            // Only the type key decides; the store and message extras may be null and are passed
            // on as they are.
            if (intent.HasExtra(NotificationTypeExtra))
                ((App)Xamarin.Forms.Application.Current).NotificationService.ProcessNotification(
                    intent.GetStringExtra(NotificationTypeExtra), intent.GetStringExtra(NotificationMagasinExtra), intent.GetStringExtra(NotificationMessageExtra));
        }

        // Maps each of the twelve service interfaces to its Android class, so that
        // DependencyService can supply it.
        static void RegisterPlatformServices()
        {
            DependencyService.Register<IDeviceInfo, DeviceInfoAndroid>();
            DependencyService.Register<IBrightnessManagement, BrightnessManagement>();
            DependencyService.Register<IStatusBarService, StatusBarService>();
            DependencyService.Register<ILockScreenManagement, LockScreenManagement>();
            DependencyService.Register<ILoggingRelease, LoggingRelease>();
            DependencyService.Register<IMediaService, MediaService>();
            DependencyService.Register<INotificationConfiguration, NotificationConfiguration>();
            DependencyService.Register<IUrlScheme, UrlScheme>();
            DependencyService.Register<OpenFileService.IOpenFileHelper, OpenFileHelper>();
            DependencyService.Register<IListenToSmsRetriever, SmsRetrieverListener>();
            DependencyService.Register<ILaunchScanAchatForMC18, LaunchScanAchatForMC18>();
            DependencyService.Register<INorlavexService, NorlavexNativeService>();
        }
    }
}
