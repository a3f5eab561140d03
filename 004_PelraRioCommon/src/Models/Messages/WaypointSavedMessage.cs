/*
 * Messenger notice with the saved waypoint; IsCreate defaults to false, so senders must pass true
 * to mark a newly created waypoint.
 */
using PelraRio.Domain;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class WaypointSavedMessage : MvxMessage
    {
        public Waypoint Waypoint { get; }

        public bool IsCreate { get; }

        public WaypointSavedMessage(object sender, Waypoint waypoint, bool isCreate = false)
            : base(sender)
        {
            Waypoint = waypoint;
            IsCreate = isCreate;
        }
    }
}
