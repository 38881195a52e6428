// Stand-in for Android.Views.Window: the activity's window (brightness and status bar colour are recorded for the host).
using Android.Runtime;

namespace Android.Views
{
    public partial class Window
    {
        WindowManagerLayoutParams _attributes = new WindowManagerLayoutParams();
        Android.Graphics.Color _statusBarColor;

        public WindowManagerLayoutParams Attributes
        {
            get => _attributes;
            set
            {
                float before = _attributes.ScreenBrightness;
                _attributes = value;
                if (value.ScreenBrightness != before)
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

        public void AddFlags(WindowManagerFlags flags) => _attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => _attributes.Flags &= ~flags;
    }
}
