using Android.Gms.Maps.Model;
using PelraRio.Common.Services.Mapping;

namespace LorveNex.Droid.Mapping.GMaps
{
    public static class LatLngBoundsExtensions
    {
        /// <summary>
        /// The bounds as the shared rectangle: south, north, west and east.
        /// </summary>
        public static Rect ToRect(this LatLngBounds bounds)
            => bounds == null ? null : new Rect(bounds.Southwest.Latitude, bounds.Northeast.Latitude, bounds.Southwest.Longitude, bounds.Northeast.Longitude);
    }
}
