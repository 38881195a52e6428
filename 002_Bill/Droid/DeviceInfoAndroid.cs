using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Bill.Services.DeviceInfo;
using Xamarin.Forms;
using AndroidApplication = Android.App.Application;

namespace Bill.Droid
{
    /// <summary>
    /// The device's facts as Android gives them. A company device runs the debuggable build
    /// (installed from the development tools), a customer's phone the store's release build.
    /// </summary>
    public class DeviceInfoAndroid : IDeviceInfo
    {
        static PackageInfo Package => AndroidApplication.Context.PackageManager.GetPackageInfo(AndroidApplication.Context.PackageName, PackageInfoFlags.None);

        public string GenerateDeviceId() => Settings.Secure.GetString(AndroidApplication.Context.ContentResolver, Settings.Secure.AndroidId);

        public string OSCode() => "ANDROID";

        public string PhoneModel() => Build.Model;

        public string OSVersion() => Build.VERSION.Release;

        public string AppVersion() => Package.VersionName;

        public string AppVersionCode() => Package.LongVersionCode.ToString();

        public bool IsGalmetroDevice() => AndroidApplication.Context.ApplicationInfo.Flags.HasFlag(ApplicationInfoFlags.Debuggable);

        public void KillApp()
        {
            (Forms.Context as Activity)?.FinishAffinity();
            Process.KillProcess(Process.MyPid());
        }
    }
}
