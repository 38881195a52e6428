// Stand-in for Mono.Android's Android.Content.Res.Resources and Configuration: the device's locale and screen.
using System.Globalization;
using Java.Util;

namespace Android.Content.Res
{
    public partial class Resources
    {
        public Configuration Configuration { get; } = new Configuration();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }

    public partial class Configuration
    {
        public Locale Locale => new Locale(CultureInfo.CurrentCulture);
    }
}
