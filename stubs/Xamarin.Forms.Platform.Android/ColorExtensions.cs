// Stand-in for Xamarin.Forms.Platform.Android.ColorExtensions: Forms colours to Android colours.
namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return new global::Android.Graphics.Color(0, 0, 0, 0);
            return new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        }
    }
}
