/*
 * Reports Android device-integrity signals through ISecurityHelper: an attached managed debugger,
 * the developer-options setting, an emulator guess based on the build fingerprint, and a root
 * check delegated to RootChecker. Each check reads its source afresh, with no cached state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Android.Content.PM;
using VelraDor.PlatformSpecific;
using System;
using System.Diagnostics;
using RootDevelop.RootDetection;

namespace VelraDor.Droid
{
    public class SecurityHelper : ISecurityHelper
    {
        public SecurityHelper()
        {
        }

        public static void Initialize()
        {
            DependencyService.Register<SecurityHelper>();
        }
        public bool IsDebuggerAttached()
        {
            return Debugger.IsAttached;
        }

        public bool IsDevelopperModeActivated()
        {
            // A missing setting defaults to 0 and reads as off; only the exact value 1 counts as
            // on.
            return Settings.Secure.GetInt(Android.App.Application.Context.ContentResolver, Settings.Secure.DevelopmentSettingsEnabled, 0) == 1;
        }

        public bool IsEmulator()
        {
            string adb = Build.Fingerprint;
            bool result = false;
            if (adb != null)
            {
                // Case-sensitive substring match. A fingerprint containing "generic", "vbox" or
                // "vsemu" anywhere counts as an emulator, while "Generic" does not match.
                result = (adb.Contains("vbox") || adb.Contains("generic") || (adb.Contains("vsemu")));
            }
            return result;
        }

        public bool IsDeviceRooted()
        {

            RootChecker applicationRootChecker = new RootChecker(Android.App.Application.Context.PackageManager);
            return applicationRootChecker.IsRooted();
        }
    }
}
