// Stand-in for Xamarin.Forms.GoogleMaps' Position, Distance, MapSpan and camera updates.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Clamp(latitude, -90, 90);
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        public MapSpan(Position center) => Center = center;

        public Position Center { get; }

        /// <summary>
        /// The radius is ignored here, whereas the public MapSpan derives its latitude and
        /// longitude spans from it.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center);
    }

    public sealed class CameraUpdate
    {
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate();
    }
}
