// Stand-in for Android.Views.WindowManagerLayoutParams: a window's attributes.
namespace Android.Views
{
    public partial class WindowManagerLayoutParams
    {
        public const float BrightnessOverrideNone = -1;
        public const float BrightnessOverrideFull = 1;

        /// <summary>0..1, or -1 (BrightnessOverrideNone) for the user's setting.</summary>
        public float ScreenBrightness { get; set; } = -1;

        public WindowManagerFlags Flags { get; set; }
    }
}
