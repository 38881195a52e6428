/*
 * Shows whether the location (when in use), camera and storage-read permissions are granted, and
 * lets the user open the app's system settings page. On appearing it subscribes to the app's
 * BackFromBackground event and reads the three statuses. Each later raise of that event reads them
 * again, so changes made in settings show up on return. OnDisappearing removes the subscription,
 * so appearing and disappearing must come in pairs to keep a single handler attached.
 */
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Framework;
using GalaSoft.MvvmLight;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.PCE.TrustBadge
{
    public class TrustBadgeViewModel : ViewModelExtended
    {
        /// <summary>
        /// Only these three properties raise change notifications through Set. The auto-properties
        /// below do not, so later changes to them do not update bindings.
        /// </summary>
        public bool LocationPermissionActivated { get => locationPermissionActivated; set => Set(() => LocationPermissionActivated, ref locationPermissionActivated, value); }
        public bool CameraPermissionActivated { get => cameraPermissionActivated; set => Set(() => CameraPermissionActivated, ref cameraPermissionActivated, value); }
        public bool StoragePermissionActivated { get => storagePermissionActivated; set => Set(() => StoragePermissionActivated, ref storagePermissionActivated, value); }
        public bool StoragePermissionDisplayed { get; set; }        
        public bool NotificationsAccessActivated { get; set; }
        public bool LogonAccessActivated { get; set; }
        public bool UserInfosAccessActivated { get; set; }        
        public bool AddsAccessActivated { get; set; }

        public bool IsAdVisible { get; set; }

        private bool locationPermissionActivated;
        private bool cameraPermissionActivated;
        private bool storagePermissionActivated;

        /// <summary>
        /// A new Command is built each time this getter is read.
        /// </summary>
        public Command GoToAuthorizationCommand => new Command(GoToAuthorization);

        public TrustBadgeViewModel() : base(StatisticsInfo.Modules.Account, TrackView.None)
        {
        }

        public override Task OnAppearingAsync()
        {
            App.AppContext.BackFromBackground += AppContext_BackFromBackground;
            return ReloadConfiguration();
        }

        void AppContext_BackFromBackground(object sender, EventArgs e)
        {
            // The handler returns void, so the reload is started without being awaited.
            ReloadConfiguration().FireAndForget();
        }

        async Task ReloadConfiguration()
        {
            // Statuses are checked one after another. Only Granted counts as activated; every
            // other status sets false. Each property is assigned through the UI thread helper
            // after its await.
            var locationPermission = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            ThreadHelper.InvokeOnUIThread(() => LocationPermissionActivated = (locationPermission == PermissionStatus.Granted));

            var cameraPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
            ThreadHelper.InvokeOnUIThread(() => CameraPermissionActivated = (cameraPermission == PermissionStatus.Granted));

            var storagePermission = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            ThreadHelper.InvokeOnUIThread(() => StoragePermissionActivated = (storagePermission == PermissionStatus.Granted));
        }

        void GoToAuthorization()
        {
            AppInfo.ShowSettingsUI();
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            // Detaches the handler before the base cleanup, so reloads stop while the page is
            // hidden.
            App.AppContext.BackFromBackground -= AppContext_BackFromBackground;
            base.OnDisappearing(mustPersist);
        }
    }
}
