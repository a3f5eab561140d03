/*
 * Starts a background location watcher and runs each reported fix through a chain of filters, then
 * publishes both the raw fix and the filtered result on the messenger. OnLocation drops fixes at
 * exactly 0,0, records the raw fix, and feeds it to the filters in array order. Each filter's
 * LocationEstimated becomes the next filter's input. The chain is built at construction and
 * rebuilt by ResetFilters. Start and Stop check the watcher's Started flag, and OnError restarts
 * the watcher through Start.
 */
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Location.Filters;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;

namespace PelraRio.Common.Services.Location;
internal class LocationService : ILocationService
{
    #region Fields

    private readonly IMvxLocationWatcher _watcher;
    private readonly IMvxMessenger _messenger;
    private readonly IDeviceSpecific _deviceSpecific;
    private readonly IFilterProvider _filterProvider;

    /// <summary>
    /// Replaced as a whole by ConstructFilters. OnLocation reads it through Filters, which takes
    /// the same lock as ResetFilters.
    /// </summary>
    private ILocationPrediction[] _locationFilters;

    private MvxGeoLocation _lastObservedPosition;

    #endregion Fields

    #region Init
    public LocationService(IMvxLocationWatcher watcher, IMvxMessenger messenger,
        IDeviceSpecific deviceSpecific, IFilterProvider filterProvider)
    {
        _watcher = watcher ?? throw new ArgumentNullException(nameof(watcher));
        _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        _deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(deviceSpecific));
        _filterProvider = filterProvider ?? throw new ArgumentNullException(nameof(filterProvider));

        ConstructFilters();
    }

    /// <summary>
    /// Clears the static KalmanWannabeFilter cache before asking the provider for the array that
    /// replaces the current chain.
    /// </summary>
    public void ConstructFilters()
    {
        // Reset Cache
        PelraRio.Common.Services.Location.Filters.KalmanWannabeFilter.ResetDataCache();

        // Construct Filter Providers
        _locationFilters = _filterProvider.GetNewProviders();
    }
    /// <summary>
    /// Swaps the chain and publishes the reset message under lock(this), the lock the Filters
    /// getter also takes. A concurrent OnLocation therefore reads either the old array or the new
    /// one.
    /// </summary>
    public void ResetFilters()
    {
        lock(this)
        {
            ConstructFilters();

            LastObservedLocation = null;
            LastEstimatedLocation = null;

            LocationMessage msg = new LocationMessage(this, LastObservedLocation,
                                                    LastEstimatedLocation, "Location filters reset");
            _messenger.Publish(msg);
        }
        
    }

    private ILocationPrediction[] Filters
    {
        get
        {
            lock (this)
            {
                return _locationFilters;
            }
        }
    }
    #endregion Init

    #region Service Life Cycle

    /// <summary>
    /// Requests background tracking with fine accuracy. A movement threshold of 0 asks for fixes
    /// however little the device moved, at a requested interval of 5 seconds.
    /// </summary>
    private MvxLocationOptions GetOptions()
    {
        return new MvxLocationOptions
        {
            TrackingMode = MvxLocationTrackingMode.Background,
            Accuracy = MvxLocationAccuracy.Fine,
            MovementThresholdInM = 0, 
            TimeBetweenUpdates = TimeSpan.FromSeconds(5) // Set location monitoring interval
        };
    }

    /// <summary>
    /// Example with an AccuracyFilter followed by a DistanceFilter: if the first rejects a fix, its
    /// estimate stays at its earlier value (null before any pass), and that value is what the
    /// second filter receives. The published message is the first filter's reason.
    /// </summary>
    private void OnLocation(MvxGeoLocation observedLocation)
    {
        // A fix at exactly latitude 0 and longitude 0 is dropped entirely: no filter runs and
        // nothing is published.
        if (observedLocation.Coordinates.Latitude == 0 && observedLocation.Coordinates.Longitude == 0)
        {
            return;
        }

        LastObservedLocation = observedLocation;

        var filters = Filters;
        MvxGeoLocation filteredLocation = observedLocation;
        string lastMessage = string.Empty;

        foreach (var filter in filters)
        {
            filter.ObservedLocation(filteredLocation);
            // The next filter sees this filter's estimate, not the raw fix, so a rejection carries
            // down the chain.
            filteredLocation = filter.LocationEstimated;

            if (string.IsNullOrWhiteSpace(lastMessage) && !string.IsNullOrWhiteSpace(filter.Message))
            {
                lastMessage = filter.Message; // We really only need the first message to appear to explain why the point was kicked out
            }
        }

        LastEstimatedLocation = filteredLocation;

        LocationMessage locationMsg = new LocationMessage(this, LastObservedLocation, LastEstimatedLocation, lastMessage);
        _messenger.Publish(locationMsg);
    }

    /// <summary>
    /// Logs the error code and calls Start again. Start returns without restarting while the
    /// watcher still reports Started.
    /// </summary>
    private void OnError(MvxLocationError error)
    {
        LoggingService.LogException(new LocationException($"Failed to start location service: {error.Code}. Retrying..."));
        Start($"Retrying Location service start after error code {error.Code}");
    }

    /// <summary>
    /// The event is logged on every call, even when the watcher is already running.
    /// </summary>
    public void Start(string whyMessage)
    {
        LoggingService.LogEvent(LoggedEvents.LocationServicesStarted, whyMessage);

        if (_watcher.Started) return;

        _watcher.Start(GetOptions(), OnLocation, OnError);

        ForceGetLatestLocation();
    }
    public void ForceGetLatestLocation()
    {
        if(!_watcher.Started)
        {
            return;
        }

        // Goes through the setter, which ignores a null location or one at 0,0.
        LastObservedLocation = _watcher.CurrentLocation;
    }

    class LoggedEvents
    {
        public static string StartedLargeLocationMonitoring = "StartedLargeLocationMonitoring";
        public static string LocationServicesStopped = "LocationServicesStopped";
        public static string LocationServicesStarted = "LocationServicesStarted";
    }

    public void Stop(string whyMessage)
    {
        LoggingService.LogEvent(LoggedEvents.LocationServicesStopped, whyMessage);

        if (!_watcher.Started) return;

        _watcher.Stop();
    }


    #endregion Service Life Cycle


    #region Location Data

    public MvxGeoLocation LastEstimatedLocation { get; private set; }

    public MvxGeoLocation LastObservedLocation
    {
        get
        {
            // Location should always be available
            if (_lastObservedPosition == null && _watcher.Started)
            {
                // Filled lazily from the watcher when it is read while empty and the watcher is
                // running.
                _lastObservedPosition = _watcher.CurrentLocation;
            }

            return _lastObservedPosition;
        }

        private set
        {
            // Locations that are null or have no coordinates are ignored here. A fix at exactly
            // 0,0 is also skipped below, which leaves the previous value in place.
            if (value?.Coordinates == null) return;

            // https://stackoverflow.com/questions/4279301/how-to-stop-this-event-from-firing-twice
            // Not sure if this guard is needed for iOS
            if (!((value.Coordinates.Latitude == 0) && (value.Coordinates.Longitude == 0)))
            {
                _lastObservedPosition = value;
            }
        }
    }


    #endregion Location Data

}
