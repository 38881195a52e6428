// Stand-in for Mono.Android's Android.Provider.Settings.Secure: the device's secure settings (an ANDROID_ID drawn once per run).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Android.Content;

namespace Android.Provider
{
    public partial class Settings
    {
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";

        public partial class Secure
        {
            public const string AndroidId = "android_id";
            public const string DevelopmentSettingsEnabled = "development_settings_enabled";

            private static readonly Dictionary<string, string> Values = new Dictionary<string, string>
            {
                [AndroidId] = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant()
            };

            public static string GetString(ContentResolver resolver, string name)
            {
                return Values.TryGetValue(name, out var value) ? value : null;
            }

            public static int GetInt(ContentResolver resolver, string name, int def)
            {
                return int.TryParse(GetString(resolver, name), out var value) ? value : def;
            }
        }
    }
}
