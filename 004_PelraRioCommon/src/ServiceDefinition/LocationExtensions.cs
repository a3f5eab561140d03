/*
 * Geographic helpers on MvvmCross location types. DistanceTo gives the great-circle distance in
 * meters between two coordinates, using the haversine formula on a sphere of radius 6,371 km.
 * Matches treats two locations as equal when their latitude and longitude both agree to six
 * decimal places.
 */
using System;
using System.Runtime.CompilerServices;
using Esri.ArcGISRuntime.Geometry;
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.ServiceDefinition
{
    public static class LocationExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double DToR(double degrees) => degrees * Math.PI / 180.0;

        public static double DistanceTo(this MvxCoordinates thisLocation, MvxCoordinates thatLocation)
        {
            var lat1 = DToR(thisLocation.Latitude);
            var lat2 = DToR(thatLocation.Latitude);
            var lat = DToR(thatLocation.Latitude - thisLocation.Latitude);
            var lng = DToR(thatLocation.Longitude - thisLocation.Longitude);

            var sinLat = Math.Sin(lat / 2.0);
            sinLat *= sinLat;

            var sinLng = Math.Sin(lng / 2.0);
            // Folds in cos(lat1)·cos(lat2) to give the second haversine term. Example: two points
            // on one meridian 1° of latitude apart give sinLng 0, c ≈ 0.017453 rad and about
            // 111,195 m.
            sinLng *= sinLng * Math.Cos(lat1) * Math.Cos(lat2);

            var a = sinLat + sinLng;
            var c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));

            var earthRadiusInMeters = 6371000.0;
            return earthRadiusInMeters * c;
        }

        public static bool Matches(this MvxGeoLocation thisLocation, MvxGeoLocation thatLocation)
        {
            if (thisLocation == null)
                return false;
            if (thatLocation == null)
                return false;

            // Absolute differences under 0.0000005° round to zero and still match; a difference of
            // 0.000001° does not.
            if (Math.Round(Math.Abs(thisLocation.Coordinates.Latitude - thatLocation.Coordinates.Latitude), 6) > 0)
                return false;
            if (Math.Round(Math.Abs(thisLocation.Coordinates.Longitude - thatLocation.Coordinates.Longitude), 6) > 0)
                return false;

            return true;
        }
    }
}
