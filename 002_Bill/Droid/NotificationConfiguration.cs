using Android.App;
using Android.Content;
using Android.Provider;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>The user's system switch for the app's notifications, and the settings page where it is.</summary>
    public class NotificationConfiguration : INotificationConfiguration
    {
        public bool IsNotificationEnabled() => NotificationManager.FromContext(Android.App.Application.Context).AreNotificationsEnabled();

        public void GoToSetting()
        {
            var activity = (Activity)Forms.Context;
            activity.StartActivity(new Intent(Settings.ActionAppNotificationSettings).PutExtra(Settings.ExtraAppPackage, activity.PackageName));
        }
    }
}
