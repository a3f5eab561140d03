/*
 * Messenger notice that a trip started, carrying its id, whether it is live, and whether it was
 * started from the watch.
 */
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class TripStartedMessage : MvxMessage
    {
        public long TripId { get; }
        public bool TripIsLive { get; }
        public bool StartedFromWatch { get; }

        public TripStartedMessage(object sender, long tripId, bool tripIsLive, bool startedFromWatch) : base(sender)
        {
            TripId = tripId;
            TripIsLive = tripIsLive;
            StartedFromWatch = startedFromWatch;
        }
    }
}
