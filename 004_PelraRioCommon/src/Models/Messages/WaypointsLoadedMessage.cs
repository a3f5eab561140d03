/*
 * Messenger notice with no payload beyond the sender, signalling that waypoints were loaded.
 */
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class WaypointsLoadedMessage : MvxMessage
    {
        public WaypointsLoadedMessage(object sender) : base(sender)
        {
        }
    }
}
