// Stand-in for Android.Util.DisplayMetrics: the screen of the phone the host plays (1080x1920 pixels at density 3, i.e. 360x640 dp).
namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;

        public float Density { get; set; } = 3;
    }
}
