// Stand-in for Android.Content.PM.PackageInfo: an installed package's name and version.
namespace Android.Content.PM
{
    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public long LongVersionCode { get; set; }

        public ApplicationInfo ApplicationInfo { get; set; }
    }
}
