using JalvoTro.Shared;
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Models.CommandParameters
{
    /// <summary>
    /// The waypoint a map or timeline tap asks to open, with where it lies so the map can move
    /// there first.
    /// </summary>
    public class WaypointDetailsCommandParameter
    {
        public int WaypointId { get; }
        public WaypointType WaypointType { get; }
        public MvxGeoLocation Geolocation { get; }

        public WaypointDetailsCommandParameter(int waypointId, WaypointType waypointType, MvxGeoLocation geolocation)
        {
            WaypointId = waypointId;
            WaypointType = waypointType;
            Geolocation = geolocation;
        }
    }
}
