/*
 * Makes a new location the estimate only when it passes a chain of checks against the last
 * accepted location: enough elapsed time, enough distance, enough speed and good enough accuracy.
 * The first location is accepted unconditionally. Each accepted location becomes the reference for
 * the next round of checks.
 */
using PelraRio.Common.ServiceDefinition;
using MvvmCross.Plugin.Location;
using System;

namespace PelraRio.Common.Services.Location.Filters
{
    public class QualityFilter : FilterBase, ILocationPrediction
    {
        public void ObservedLocation(MvxGeoLocation observedLocation)
        {
            if (ShouldNewLocationBeUsed(observedLocation))
            {
                LocationEstimated = observedLocation;
            }
        }

        private bool NotAccurateEnough(MvxGeoLocation location)
        {
            const int allowedAccuracyLimit = 16;
            // An accuracy of exactly 16 passes; 16.1 is rejected.
            if (location.Coordinates.Accuracy > allowedAccuracyLimit) return true;
            Message = $"Poor accuracy: {location.Coordinates.Accuracy}";
            return false;
        }

        private bool NotLongEnoughSinceLastUpdate(MvxGeoLocation location)
        {
            var allowedDelay = TimeSpan.FromSeconds(5); // Nyquist frequency
            // Returns true, which means reject, when the new timestamp is under 5 seconds after
            // the estimate's. For example, with the estimate at 10:00:00, a fix at 10:00:03 is
            // rejected and a fix at 10:00:05 passes.
            if (location.Timestamp < LocationEstimated.Timestamp + allowedDelay) return true;
            Message = "Not long enough since last update";
            return false;
        }

        private bool HasNotMovedFarEnough(MvxGeoLocation location)
        {
            const int allowedDistance = 5; // Allowed noise caused by odraz buildings, high objects, particulates in atmosphere, clouds, Sun...
            var distance = location.Coordinates.DistanceTo(LocationEstimated.Coordinates);
            if (distance <= allowedDistance) return true;
            Message = $"Short distance: {distance}";
            return false;
        }

        private bool HasNotMovedFastEnough(MvxGeoLocation location)
        {
            const double allowedSpeed = 0.75; // Allowed speed noise caused by lags, responses, delays, jitters...
            // A fix that reports no speed counts as too slow. For example, a speed of 0.5 is
            // rejected and 0.75 passes.
            if (location.Coordinates.Speed == null) return true;
            if (location.Coordinates.Speed < allowedSpeed) return true;
            Message = $"Slow speed: {location.Coordinates.Speed ?? 0}";
            return false;
        }

        private bool ShouldNewLocationBeUsed(MvxGeoLocation location)
        {
            // The checks run in this order and stop at the first rejection. A negative accuracy is
            // rejected outright. Message is cleared only when every check passes.
            if (LocationEstimated == null) return true;
            if (location.Coordinates.Accuracy < 0) return false;
            if (NotLongEnoughSinceLastUpdate(location)) return false;
            if (HasNotMovedFarEnough(location)) return false;
            if (HasNotMovedFastEnough(location)) return false;
            if (NotAccurateEnough(location)) return false;

            Message = string.Empty;
            return true;
        }
    }
}
