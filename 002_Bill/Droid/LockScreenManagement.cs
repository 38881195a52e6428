using Android.App;
using Android.Views;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Keeps the screen on while the app asks (scanning at the till), through the window's flag.</summary>
    public class LockScreenManagement : ILockScreenManagement
    {
        public void PreventLockScreen(bool value)
        {
            var activity = (Activity)Forms.Context;
            activity.RunOnUiThread(() =>
            {
                if (value)
                    activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                else
                    activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            });
        }
    }
}
