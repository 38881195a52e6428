/*
 * Sets the screen brightness of the current activity's window. ForceBrightnessFull overrides it to
 * the maximum, and ForceBrightnessNormal removes the override so the system setting applies again.
 * Both go through SetBrightness, which writes the window attributes back on the UI thread.
 */
using Android.App;
using Android.Views;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Screen brightness of the app's window: full (a card to scan) or the user's setting.</summary>
    public class BrightnessManagement : IBrightnessManagement
    {
        public void ForceBrightnessFull() => SetBrightness(WindowManagerLayoutParams.BrightnessOverrideFull);

        public void ForceBrightnessNormal() => SetBrightness(WindowManagerLayoutParams.BrightnessOverrideNone);

        static void SetBrightness(float brightness)
        {
            var activity = (Activity)Forms.Context;
            activity.RunOnUiThread(() =>
            {
                WindowManagerLayoutParams attributes = activity.Window.Attributes;
                attributes.ScreenBrightness = brightness;
                activity.Window.Attributes = attributes;
            });
        }
    }
}
