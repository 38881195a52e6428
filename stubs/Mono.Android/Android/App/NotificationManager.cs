// Stand-in for Android.App.NotificationManager: whether the user lets the app post notifications (yes unless the host says otherwise).
using Android.Content;

namespace Android.App
{
    public partial class NotificationManager : Java.Lang.Object
    {
        /// <summary>Stand-in extra: the user's switch for the app's notifications in the system settings.</summary>
        public static bool UserEnabled { get; set; } = true;

        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public bool AreNotificationsEnabled() => UserEnabled;
    }
}
