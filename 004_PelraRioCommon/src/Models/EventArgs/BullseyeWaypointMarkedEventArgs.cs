/*
 * Event data pairing the device on which a Bullseye waypoint was marked with the service result of
 * saving that waypoint; both are set only by the constructor.
 */
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain;

namespace PelraRio.Common.Models.EventArgs
{
    public class BullseyeWaypointMarkedEventArgs
    {
        public IDevice Device { get; private set; }

        public ServiceResult<Waypoint> WaypointSaveResult { get; private set; }

        public BullseyeWaypointMarkedEventArgs(IDevice device, ServiceResult<Waypoint> waypointSaveResult)
        {
            Device = device;
            WaypointSaveResult = waypointSaveResult;
        }
    }
}
