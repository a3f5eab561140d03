using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates a new location on the LocationService.
    /// Any View on the Trip Logging path, such as Map, Overview,
    /// should listen to this individually.
    /// </summary>
    public class LocationMessage : MvxMessage
    {
        public MvxGeoLocation LocationObserved { get; }
        public MvxGeoLocation LocationEstimated { get; }
        public string Message { get; }

        /// <summary>
        /// Carries both the observed and the estimated position, so subscribers choose which one to
        /// draw.
        /// </summary>
        public LocationMessage(object sender, MvxGeoLocation locationObserved, MvxGeoLocation locationEstimated, string message) : base(sender)
        {
            this.LocationObserved = locationObserved;
            this.LocationEstimated = locationEstimated;
            this.Message = message;
        }
    }
}
