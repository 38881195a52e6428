// Stand-in for Android.App.NotificationManager: whether the user lets the app post notifications (yes).
using Android.Content;

namespace Android.App
{
    public partial class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();

        public bool AreNotificationsEnabled() => true;
    }
}
