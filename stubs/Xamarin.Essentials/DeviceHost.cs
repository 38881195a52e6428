// Stand-in for the phone under Xamarin.Essentials: where the device keeps its data, its network, position and OS version, and what the app asked it to open (for the host to show).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>The host's (or a test's) side of the device: set it up, switch the network, read what was launched.</summary>
    public static class DeviceHost
    {
        static string _folder;

        /// <summary>The device's own folder: its app data (files/), preferences and secure storage live there.</summary>
        public static string Folder
        {
            get => _folder ??= Path.Combine(AppContext.BaseDirectory, "devices", "default");
        }

        /// <summary>Uses the device <paramref name="deviceId"/> kept under the host's data folder; <paramref name="fresh"/> wipes it first.</summary>
        public static void UseDevice(string hostDataDir, string deviceId, bool fresh = false)
        {
            _folder = Path.Combine(hostDataDir, deviceId);
            if (fresh && Directory.Exists(_folder))
            {
                // Set aside first: what an ended process still writes there cannot stop the wipe.
                var old = _folder + ".old-" + Guid.NewGuid().ToString("N");
                Directory.Move(_folder, old);
                try { Directory.Delete(old, true); } catch (IOException) { }
            }
            Directory.CreateDirectory(Path.Combine(_folder, "files"));
            Preferences.Store.Reload();
            SecureStorage.Store.Reload();
            Permissions.Reset();
            Connectivity.Set(NetworkAccess.Internet);
        }

        /// <summary>Online (Internet) or offline (None); the app is told through Connectivity.ConnectivityChanged.</summary>
        public static bool Online
        {
            get => Connectivity.NetworkAccess == NetworkAccess.Internet;
            set => Connectivity.Set(value ? NetworkAccess.Internet : NetworkAccess.None);
        }

        /// <summary>Where the phone is (null: no position fix).</summary>
        public static Location Location { get; set; }

        /// <summary>What the user answers to a permission request.</summary>
        public static bool GrantPermissions { get; set; } = true;

        /// <summary>Runs an action on the app's UI thread; unset, actions run where they are called.</summary>
        public static Action<Action> MainThreadDispatcher { get; set; }

        /// <summary>What the app asks the phone to open or do (map, dialer, mail, browser, settings, vibration).</summary>
        public static event Action<string> LaunchRequested;

        internal static Task Record(string what)
        {
            LaunchRequested?.Invoke(what);
            return Task.CompletedTask;
        }
    }

    public static class DeviceInfo
    {
        public static Version Version => new Version(13, 0);
    }

    public static class MainThread
    {
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (DeviceHost.MainThreadDispatcher == null)
                return funcTask();
            var done = new TaskCompletionSource<T>();
            DeviceHost.MainThreadDispatcher(async () =>
            {
                try { done.SetResult(await funcTask()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}
