// Stand-in extra (no Android counterpart): the device's folder, set by the host, where the system keeps what outlives the app's process (the secure settings, the app's key store); unset, they live in memory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Runtime
{
    public static class DeviceData
    {
        static string _folder;

        /// <summary>The device's folder; setting it makes the settings and key store those kept there.</summary>
        public static string Folder
        {
            get => _folder;
            set
            {
                _folder = value;
                Android.Provider.Settings.Secure.Reload();
                Java.Security.KeyStore.Reload();
            }
        }

        /// <summary>The values kept in the device's file <paramref name="name"/> (none when it has none).</summary>
        internal static Dictionary<string, string> Read(string name)
        {
            string path = _folder == null ? null : Path.Combine(_folder, name);
            return path != null && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        internal static void Write(string name, Dictionary<string, string> values)
        {
            if (_folder == null)
                return;
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, name), JsonSerializer.Serialize(values));
        }
    }
}
