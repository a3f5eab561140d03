using PelraRio.Common.Models;
using MvvmCross.Plugin.Location;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.Services.Location.Filters
{
    /// <summary>
    /// Moving average over the last 7 readings.
    /// </summary>
    public class SmoothingFilter : FilterBase, ILocationPrediction
    {
        private readonly List<MvxGeoLocation> _observedLocations = new List<MvxGeoLocation>();
        private const int maxLocations = 7; // One number for this application which is sufficient

        public void ObservedLocation(MvxGeoLocation observedLocation)
        {
            // The reading is added without a null check; a null entry makes the averages below
            // throw.
            _observedLocations.Add(observedLocation);

            // Removing oldest sample to get actual results
            if(_observedLocations.Count > maxLocations)
            {
                // Only one entry is removed per call, which is enough because one is added per
                // call.
                _observedLocations.RemoveAt(0);
            }

            // We calculate simple averages of coordinates to estimate result.
            // And yes, since Earth is shy sphere and interval straight, this could lead to unlucky situations when predicting long distances.
            var latitude = _observedLocations.Average(l => l.Coordinates.Latitude);
            var longitude = _observedLocations.Average(l => l.Coordinates.Longitude);
            // The estimate carries only latitude and longitude.
            LocationEstimated = new MvxGeoLocation { Coordinates = { Latitude = latitude, Longitude = longitude } };
        }
    }
}
