// Stand-in for RootDevelop.RootDetection's RootChecker: a plain device check, rooted when an su binary or a superuser app is on the device.
using System.IO;
using System.Linq;
using Android.Content.PM;

namespace RootDevelop.RootDetection
{
    public class RootChecker
    {
        private static readonly string[] RootPaths = { "/system/bin/su", "/system/xbin/su", "/system/app/Superuser.apk" };

        public RootChecker(PackageManager packageManager)
        {
        }

        public bool IsRooted()
        {
            return RootPaths.Any(File.Exists);
        }
    }
}
