// Stand-in for the Forms Android device info: a 360x640 dp phone screen at density 3, portrait.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidDeviceInfo : DeviceInfo
    {
        public const double Width = 360;
        public const double Height = 640;

        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(Width * ScalingFactor, Height * ScalingFactor);

        public override Size ScaledScreenSize => new Size(Width, Height);

        public override double ScalingFactor => 3;
    }
}
