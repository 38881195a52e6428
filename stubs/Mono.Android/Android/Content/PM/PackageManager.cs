// Stand-in for Mono.Android's Android.Content.PM.PackageManager: the device's package manager. The app installed is the one whose AndroidManifest.xml lies beside the host; besides it the phone has a browser, a dialer, a mail app, a maps app and a document viewer.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public partial class PackageManager
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string[] SystemAppSchemes = { "http", "https", "tel", "mailto", "geo", "file", "content" };
        static PackageInfo _app;

        /// <summary>Stand-in extra: the app's package, read from its manifest at first use.</summary>
        internal static PackageInfo App => _app ??= ReadManifest(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
            => packageName == App.PackageName ? App : throw new NameNotFoundException(packageName);

        /// <summary>The activity that takes <paramref name="intent"/>: a system app's for their schemes, else none (no other app is installed).</summary>
        public ResolveInfo ResolveActivity(Intent intent, PackageInfoFlags flags)
        {
            string scheme = intent.Data?.Scheme;
            return SystemAppSchemes.Contains(scheme) ? new ResolveInfo() : null;
        }

        static PackageInfo ReadManifest(string path)
        {
            XElement manifest = File.Exists(path) ? XDocument.Load(path).Root : new XElement("manifest", new XAttribute("package", "app"));
            return new PackageInfo
            {
                PackageName = (string)manifest.Attribute("package"),
                VersionName = (string)manifest.Attribute(AndroidNs + "versionName") ?? "1.0",
                LongVersionCode = (long?)manifest.Attribute(AndroidNs + "versionCode") ?? 1,
                ApplicationInfo = new ApplicationInfo(),
            };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
