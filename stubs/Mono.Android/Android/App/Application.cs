// Stand-in for Mono.Android's Android.App.Application: the application context of the one app the host runs.
using Android.Content;

namespace Android.App
{
    public partial class Application
    {
        public static Context Context { get; } = new Context();
    }
}
