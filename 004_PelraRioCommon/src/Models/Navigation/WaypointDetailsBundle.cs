/*
 * Bundles a waypoint for a details screen with a flag that marks sample waypoints; the subclass
 * also carries a Catch alongside the waypoint.
 */
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation
{
    public class WaypointDetailsBundle
    {
        public Waypoint Waypoint { get; private set; }
        public bool IsSampleWaypoint { get; private set; }

        public WaypointDetailsBundle(Waypoint waypoint, bool isSampleWaypoint = false)
        {
            Waypoint = waypoint;
            IsSampleWaypoint = isSampleWaypoint;
        }
    }
    
    public class CatchWaypointDetailsBundle : WaypointDetailsBundle
    {
        public Catch Catch { get; private set; }

        /// <summary>
        /// Calls the base constructor without the flag, so IsSampleWaypoint is always false for a
        /// catch bundle.
        /// </summary>
        public CatchWaypointDetailsBundle(Waypoint waypoint, Catch @catch) : base(waypoint)
        {
            Catch = @catch;
        }
    }
}
