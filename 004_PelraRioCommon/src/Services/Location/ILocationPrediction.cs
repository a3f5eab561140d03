/*
 * A location predictor that takes observed fixes and exposes its current estimate and a message.
 */
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Location
{
    public interface ILocationPrediction
    {
        void ObservedLocation(MvxGeoLocation observedLocation);

        MvxGeoLocation LocationEstimated { get; }

        string Message { get; }
    }
}
