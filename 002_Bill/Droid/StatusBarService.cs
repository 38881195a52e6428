/*
 * Sets the status bar of the current activity's window to a Forms color, converted to an Android
 * color, on the UI thread.
 */
using Android.App;
using Bill.Services.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Bill.Droid
{
    public class StatusBarService : IStatusBarService
    {
        public void SetColor(Color color)
        {
            var activity = (Activity)Forms.Context;
            activity.RunOnUiThread(() => activity.Window.SetStatusBarColor(color.ToAndroid()));
        }
    }
}
