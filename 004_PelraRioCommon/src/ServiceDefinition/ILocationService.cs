/*
 * Location updates started and stopped with a reason string. It exposes the last estimated and
 * last observed fixes, a forced refresh and a filter reset.
 */
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.ServiceDefinition
{
    public interface ILocationService
    {
        void Start(string whyMessage);
        void Stop(string whyMessage);
        MvxGeoLocation LastEstimatedLocation { get; }
        MvxGeoLocation LastObservedLocation { get; }
        void ForceGetLatestLocation();
        void ResetFilters();
    }
}
