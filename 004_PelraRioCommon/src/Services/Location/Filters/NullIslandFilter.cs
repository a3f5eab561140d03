/*
 * Accepts an observation as the estimate unless it is null or lies at exactly latitude 0 and
 * longitude 0. A rejected observation sets Message and leaves the previous estimate in place.
 */
using PelraRio.Common.Services.Esri;
using PelraRio.Common.Services.Mapping;
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Location.Filters
{
    public class NullIslandFilter : FilterBase, ILocationPrediction
    {
        public void ObservedLocation(MvxGeoLocation observedLocation)
        {
            if (observedLocation == null)
            {
                Message = "No location provided.";
            }
            else if (observedLocation.Coordinates.Latitude == 0.0 && observedLocation.Coordinates.Longitude == 0.0)
            {
                Message = "Null island location provided.";
            }
            else LocationEstimated = observedLocation;
        }
    }
}
