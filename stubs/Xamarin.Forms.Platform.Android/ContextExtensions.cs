// Stand-in for Xamarin.Forms.Platform.Android.ContextExtensions: pixels to Forms units at the context's density.
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public static class ContextExtensions
    {
        public static double FromPixels(this Context self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;
    }
}
