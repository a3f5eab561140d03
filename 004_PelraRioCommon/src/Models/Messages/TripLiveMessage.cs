using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates that the app is recording a trip. This is intended to
    /// updated the meainu/UI status that the trip is starting or is alaready in progress.
    /// </summary>
    public class TripLiveMessage : MvxMessage
    {
        public long TripId { get; }
        public bool TripIsLive { get; }

        /// <summary>
        /// TripIsLive false tells the UI the trip is no longer being recorded.
        /// </summary>
        public TripLiveMessage(object sender, long tripId, bool tripIsLive) : base(sender)
        {
            TripId = tripId;
            TripIsLive = tripIsLive;
        }
    }
}
