/*
 * Passes every observation, null included, straight through as the estimate without any checks.
 */
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Location.Filters
{
    public class NoFilter : FilterBase, ILocationPrediction
    {
        public void ObservedLocation(MvxGeoLocation observedLocation)
        {
            LocationEstimated = observedLocation;
        }
    }
}
