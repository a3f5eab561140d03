using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates that the app ended a trip that was being recording. At this point the app will 
    /// bring the user to the trip details to show the results.
    /// </summary>
    public class TripEndedMessage : MvxMessage
    {
        public long TripId { get; }
        public bool StoppedFromWatch { get; }

        /// <summary>
        /// StoppedFromWatch tells subscribers the trip was ended from the watch and not in the app.
        /// </summary>
        public TripEndedMessage(object sender, long tripId, bool stoppedFromWatch) : base(sender)
        {
            TripId = tripId;
            StoppedFromWatch = stoppedFromWatch;
        }
    }
}
