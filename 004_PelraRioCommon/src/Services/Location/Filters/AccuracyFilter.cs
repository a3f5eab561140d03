/*
 * Rejects location fixes whose reported accuracy is missing or too large, and applies a tighter
 * bound when the fix shows no positive speed. On rejection, LocationEstimated keeps its earlier
 * value and Message holds the reason.
 */
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Location.Filters;

public class AccuracyFilter : FilterBase, ILocationPrediction
{
    public double MaxAllowedAccuracy { get; set; } = DefaultMaxAllowedAccuracy;
    private const float DefaultMaxAllowedAccuracy = 500f;
    private const float DefaultMaxAllowedAccuracyNoSpeed = 50f;

    public void ObservedLocation(MvxGeoLocation observedLocation)
    {
        if (observedLocation == null)
        {
            Message = "No location provided.";
            return;
        }

        if (observedLocation.Coordinates.Accuracy == null)
        {
            Message = "Accuracy unknown.";
            return;
        }

        // Values at or above MaxAllowedAccuracy fail. With the default of 500, an accuracy of 600
        // is rejected here whatever the speed.
        if (observedLocation.Coordinates.Accuracy >= MaxAllowedAccuracy)
        {
            Message = $"Accuracy of {observedLocation.Coordinates.Accuracy} exceeds max of {MaxAllowedAccuracy}";
            return;
        }

        // Use off walking accuracy when not traveling like a boat (WALKING ACCURACY)
        if (observedLocation.Coordinates.Accuracy >= DefaultMaxAllowedAccuracyNoSpeed &&
            (observedLocation.Coordinates.Speed == null || observedLocation.Coordinates.Speed <= 0))
        {
            // Reached when accuracy is 50 or more and speed is null or not positive. An accuracy
            // of 120 with speed 0 lands here, while 120 with speed 3 is accepted below.
            Message = $"Accuracy of {observedLocation.Coordinates.Accuracy} exceeds max of {MaxAllowedAccuracy} with no speed";
            return;
        }

        // Let this pass
        LocationEstimated = observedLocation;
        return;
    }
}
