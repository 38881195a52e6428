// Stand-in for Mono.Android's Android.Provider.Settings.Secure: the device's secure settings (an ANDROID_ID drawn once per device, kept with its data).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Android.Content;
using Android.Runtime;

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

            private const string FileName = "settings_secure.json";
            private static readonly object Lock = new object();
            private static Dictionary<string, string> _values;

            private static Dictionary<string, string> Values
            {
                get
                {
                    if (_values == null)
                    {
                        _values = DeviceData.Read(FileName);
                        if (!_values.ContainsKey(AndroidId))
                        {
                            _values[AndroidId] = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                            DeviceData.Write(FileName, _values);
                        }
                    }
                    return _values;
                }
            }

            internal static void Reload()
            {
                lock (Lock)
                    _values = null;
            }

            /// <summary>
            /// The resolver argument is ignored; values come from the device file through
            /// DeviceData, and on first read an ANDROID_ID of 16 lowercase hex digits is made and
            /// saved.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                lock (Lock)
                    return Values.TryGetValue(name, out var value) ? value : null;
            }

            public static int GetInt(ContentResolver resolver, string name, int def)
            {
                return int.TryParse(GetString(resolver, name), out var value) ? value : def;
            }
        }
    }
}
