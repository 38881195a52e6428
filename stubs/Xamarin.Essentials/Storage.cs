// Stand-in for Xamarin.Essentials' Preferences, SecureStorage and FileSystem: kept in the device's folder (DeviceHost.Folder).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>A string dictionary saved as JSON in one file of the device's folder.</summary>
    internal class KeyValueFile
    {
        readonly string _name;
        Dictionary<string, string> _values;

        public KeyValueFile(string name) => _name = name;

        string PathName => Path.Combine(DeviceHost.Folder, _name);

        Dictionary<string, string> Values
            => _values ??= File.Exists(PathName)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PathName))
                : new Dictionary<string, string>();

        public void Reload() { lock (this) _values = null; }

        public string Get(string key, string defaultValue)
        {
            lock (this)
                return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public void Set(string key, string value)
        {
            lock (this)
            {
                if (value == null) Values.Remove(key); else Values[key] = value;
                Save();
            }
        }

        public bool Remove(string key)
        {
            lock (this)
            {
                var removed = Values.Remove(key);
                Save();
                return removed;
            }
        }

        public void Clear()
        {
            lock (this)
            {
                Values.Clear();
                Save();
            }
        }

        void Save()
        {
            Directory.CreateDirectory(DeviceHost.Folder);
            File.WriteAllText(PathName, JsonSerializer.Serialize(_values));
        }
    }

    public static class Preferences
    {
        internal static readonly KeyValueFile Store = new KeyValueFile("shared_prefs.json");

        public static string Get(string key, string defaultValue) => Store.Get(key, defaultValue);

        public static void Set(string key, string value) => Store.Set(key, value);

        public static void Remove(string key) => Store.Remove(key);

        public static void Clear() => Store.Clear();
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are saved as plain JSON text, whereas Xamarin.Essentials encrypts them with a key
        /// from the Android keystore.
        /// </summary>
        internal static readonly KeyValueFile Store = new KeyValueFile("secure_storage.json");

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.Get(key, null));

        /// <summary>
        /// A null value removes the key here, whereas Xamarin.Essentials' SecureStorage.SetAsync
        /// throws ArgumentNullException for it.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            Store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Remove(key);
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => DeviceFolder("files");

        static string DeviceFolder(string name)
        {
            var path = Path.Combine(DeviceHost.Folder, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
