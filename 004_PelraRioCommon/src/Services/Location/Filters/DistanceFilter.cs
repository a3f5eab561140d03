/*
 * Passes a fix on only when it lies more than a set distance from the last accepted one. The first
 * non-null fix is always accepted and becomes the reference.
 */
using PelraRio.Common.ServiceDefinition;
using MvvmCross.Plugin.Location;
using System;

namespace PelraRio.Common.Services.Location.Filters;
public class DistanceFilter : FilterBase, ILocationPrediction
{
    private readonly double _minimumDistanceForNewUpdate;

    public DistanceFilter(double minimumDistanceForNewUpdate)
    {
        _minimumDistanceForNewUpdate = minimumDistanceForNewUpdate;
    }
    
    public void ObservedLocation(MvxGeoLocation observedLocation)
    {
        if(observedLocation == null)
        {
            Message = "No location provided.";
            return;
        }

        if(LocationEstimated == null)
        {
            LocationEstimated = observedLocation;
            return;
        }

        var distance = observedLocation.Coordinates.DistanceTo(LocationEstimated.Coordinates);

        if (distance > _minimumDistanceForNewUpdate)
        {
            LocationEstimated = observedLocation;
            return;
        }

        // Too close, so the estimate stays at the earlier fix. With a minimum of 10 and a distance
        // of 7.456, the message reads 7.46 meters.
        Message = $"Short distance: {Math.Round(distance, 2)} meters";
    }
}
