// Stand-in for Mono.Android's Android.OS.Build: the build of the phone the host plays (a release build of Android 10).
namespace Android.OS
{
    public partial class Build
    {
        public static string Fingerprint => "bill/host/host:10/QQ3A.200805.001/1:user/release-keys";

        public static string Model => "Host phone";

        public partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;

            public static string Release => "10";
        }
    }

    public enum BuildVersionCodes
    {
        Q = 29
    }
}
