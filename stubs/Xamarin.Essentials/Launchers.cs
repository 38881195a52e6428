// Stand-in for Xamarin.Essentials' launchers (Launcher, Map, PhoneDialer, Email, AppInfo settings, Vibration): each request is handed to DeviceHost.LaunchRequested for the host to show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => DeviceHost.Record("open: " + uri);
    }

    public enum NavigationMode { None = 0, Default = 1, Bicycling = 2, Driving = 3, Transit = 4, Walking = 5 }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
            => DeviceHost.Record(string.Format(CultureInfo.InvariantCulture, "map: {0} ({1}, {2}) {3}",
                options?.Name, location.Latitude, location.Longitude, options?.NavigationMode ?? NavigationMode.None));
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// A null or empty number is recorded as it is here, whereas Xamarin.Essentials'
        /// PhoneDialer.Open throws ArgumentNullException for it.
        /// </summary>
        public static void Open(string number) => DeviceHost.Record("phone: " + number);
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
            => DeviceHost.Record($"mail: to {string.Join(", ", message.To)}: {message.Subject}: {message.Body}");
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => DeviceHost.Record("settings");
    }

    public static class Vibration
    {
        public static void Vibrate() => DeviceHost.Record("vibrate");
    }
}
