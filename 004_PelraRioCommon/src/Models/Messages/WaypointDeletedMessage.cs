/*
 * Messenger notice carrying the int id of a deleted waypoint.
 */
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class WaypointDeletedMessage : MvxMessage
    {
        public int WaypointId { get; }

        public WaypointDeletedMessage(object sender, int waypointId)
            : base(sender)
        {
            WaypointId = waypointId;
        }
    }
}
