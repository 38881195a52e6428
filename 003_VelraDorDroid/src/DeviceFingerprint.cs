/*
 * Registers an Android implementation of IDeviceFingerprint with the Xamarin.Forms
 * DependencyService. Each fingerprint request reads the device's Settings.Secure Android ID string
 * afresh, with nothing cached.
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

namespace VelraDor.Droid
{
    public class DeviceFingerprint : IDeviceFingerprint
    {
        internal static void Initialize()
        {
            DependencyService.Register<DeviceFingerprint>();
        }

        public string GetDeviceFingerprint()
        {
            return Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
