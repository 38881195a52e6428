// Stand-in for Android.Views.Window: the activity's window (brightness, status bar colour and keeping the screen on are recorded for the host).
using Android.Runtime;

namespace Android.Views
{
    public partial class Window
    {
        WindowManagerLayoutParams _attributes = new WindowManagerLayoutParams();
        Android.Graphics.Color _statusBarColor;
        float _brightness = WindowManagerLayoutParams.BrightnessOverrideNone;

        public WindowManagerLayoutParams Attributes
        {
            get => _attributes;
            // Android applies these attributes to the window; here they are only stored, and a
            // brightness change is recorded.
            set
            {
                _attributes = value;
                if (value.ScreenBrightness == _brightness)
                    return;
                _brightness = value.ScreenBrightness;
                DeviceRecorder.Record("brightness: " + (value.ScreenBrightness < 0 ? "system default" : value.ScreenBrightness.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        public Android.Graphics.Color StatusBarColor
        {
            get => _statusBarColor;
            set => SetStatusBarColor(value);
        }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
            if (color.ToArgb() == _statusBarColor.ToArgb())
                return;
            _statusBarColor = color;
            DeviceRecorder.Record("status bar colour: " + color);
        }

        public void AddFlags(WindowManagerFlags flags) => SetFlags(_attributes.Flags | flags);

        public void ClearFlags(WindowManagerFlags flags) => SetFlags(_attributes.Flags & ~flags);

        void SetFlags(WindowManagerFlags flags)
        {
            // Android applies every flag; here only a KeepScreenOn change is recorded.
            if ((flags ^ _attributes.Flags).HasFlag(WindowManagerFlags.KeepScreenOn))
                DeviceRecorder.Record("screen kept on: " + (flags.HasFlag(WindowManagerFlags.KeepScreenOn) ? "yes" : "no"));
            _attributes.Flags = flags;
        }
    }
}
