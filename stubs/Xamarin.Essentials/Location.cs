// Stand-in for Xamarin.Essentials' Location, Geolocation and Permissions: the position is the host's (DeviceHost.Location), distances are computed for real, the permissions granted are kept in the device's folder.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        const double EarthRadiusKm = 6371.0;
        const double KmPerMile = 1.609344;

        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Great-circle (haversine) distance between two points.</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Rad(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Rad(latitudeEnd - latitudeStart);
            var dLon = Rad(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                    + Math.Cos(Rad(latitudeStart)) * Math.Cos(Rad(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Kilometers ? km : km / KmPerMile;
        }
    }

    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(DeviceHost.Location);

        /// <summary>
        /// The request's accuracy and timeout are ignored and no permission is checked here,
        /// whereas Xamarin.Essentials checks LocationWhenInUse and throws PermissionException when
        /// it is not granted.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(DeviceHost.Location);
    }

    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    /// <summary>A permission stays Unknown until the app requests it; the user's answer is DeviceHost.GrantPermissions, kept with the device.</summary>
    public static class Permissions
    {
        static readonly KeyValueFile Statuses = new KeyValueFile("permissions.json");

        internal static void Reset() => Statuses.Reload();

        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync()
                => Task.FromResult(Enum.TryParse(Statuses.Get(GetType().Name, null), out PermissionStatus status) ? status : PermissionStatus.Unknown);

            public virtual async Task<PermissionStatus> RequestAsync()
            {
                var status = await CheckStatusAsync();
                if (status == PermissionStatus.Granted)
                    return status;
                await DeviceHost.Record("permission: " + GetType().Name);
                status = DeviceHost.GrantPermissions ? PermissionStatus.Granted : PermissionStatus.Denied;
                Statuses.Set(GetType().Name, status.ToString());
                return status;
            }
        }

        public class LocationWhenInUse : BasePermission { }

        public class Camera : BasePermission { }

        public class StorageRead : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();
    }
}
