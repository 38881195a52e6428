// Stand-in for Android.App.Notification: a notification (named by the binding only).
namespace Android.App
{
    public partial class Notification : Java.Lang.Object
    {
    }
}
