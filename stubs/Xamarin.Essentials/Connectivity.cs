// Stand-in for Xamarin.Essentials' Connectivity: online unless the host says offline (DeviceHost.Online).
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        /// <summary>
        /// Online always reports exactly WiFi and offline nothing, while the real property lists
        /// the device's actual connections.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles
            => NetworkAccess == NetworkAccess.Internet ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void Set(NetworkAccess access)
        {
            if (access == NetworkAccess)
                return;
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }
}
