/*
 * Keeps at most one current trip in memory and drives its lifecycle against local storage and the
 * app's message hub. StartService must run first: it subscribes the location and device-status
 * handlers, resolves the device and API services, and reloads any unfinished trip. StartTrip
 * persists a new Trip, records connected devices, then saves a start waypoint and a START path
 * point. Each new location fix appends a path point and adds to the trip distance. StopTrip saves
 * an end waypoint and an END path point, then reloads. A five-minute timer stores weather for the
 * running trip, and waypoints, catches, casts, imported vision trips, live links and cached bodies
 * of water hang off the same Trip and TripId state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.WeatherData;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Domain;
using PelraRio.Domain.Geography;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository.Geography;
using Esri.ArcGISRuntime.Mapping;
using MvvmCross;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Plugin.Connectivity;
using LocalData = PelraRio.LocalStorage.Models.Geography;

namespace PelraRio.Common.Services.Trips
{
    /// <summary>
    /// Owns the current Trip, the last path point and the last accepted position, which the
    /// handlers, the timer callback and the public calls all read and change.
    /// </summary>
    public class TripService
    {
        /// <summary>
        /// Null when no trip is loaded. Only LoadTrip and StartTrip assign it, and LoadTrip clears
        /// it before reading storage.
        /// </summary>
        public Trip Trip { get; private set; }
        /// <summary>
        /// Running depends on the trip having an Id, not only on Trip being non-null, so a Trip
        /// object whose Id is still unset counts as not running.
        /// </summary>
        public bool TripRunning => TripId != null;
        /// <summary>
        /// A trip is live once PermaLinkId is non-blank. StartTrip sets it to a new GUID when
        /// goLive is true, and GoLive turns it into a share URL.
        /// </summary>
        public bool TripIsLive => !string.IsNullOrWhiteSpace(Trip?.PermaLinkId);
        public int? TripId => Trip?.Id;
        private IAppConfig _appConfig;
        /// <summary>
        /// These two services are resolved in StartService, not in the constructor, so they stay
        /// null until StartService has run. StartTrip awaits _devicesService and fails through its
        /// catch if it is null.
        /// </summary>
        private IDevicesService _devicesService;
        private ApiService _apiService;
        private readonly MediaService _mediaService;
        private readonly IUsgsGageService _usgsGageService;
        private readonly WeatherDataService _weatherDataService;
        private readonly ILocationService _locationService;
        private readonly TripDataService _tripDataService;
        private readonly IMvxMessenger _messenger;
        private readonly WaypointDataService _waypointDataService;
        private readonly WeatherConditionsDataService _weatherConditionsDataService;
        private readonly ICatchDataService _catchDataService;
        private readonly CurrentGearService _currentGearService;
        private readonly IBadgesService _badgesService;
        /// <summary>
        /// The semaphore is static with a single permit, so it is shared by every TripService
        /// instance. GetCurrentConditions skips a tick while the permit is taken instead of queuing
        /// behind it.
        /// </summary>
        private static readonly SemaphoreSlim _weatherSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Built with only a callback, so it starts with no due time and never fires until
        /// StartWeatherTimer calls Change on it.
        /// </summary>
        private readonly Timer _weatherTimer;
        /// <summary>
        /// Both listeners stay inert until StartService subscribes them to HandleLocationMessage
        /// and HandleDeviceStatusMessage.
        /// </summary>
        private readonly MessageListener<LocationMessage> _listenerLocationMessage = new MessageListener<LocationMessage>();
        private readonly MessageListener<DeviceStatusMessage> _deviceStatusMessageListener = new MessageListener<DeviceStatusMessage>();
        private readonly BodyOfWaterRepository _bodyOfWaterRepo;
        /// <summary>
        /// The previous point of the current trip's path. AddToTripPathAndSaveTrip measures the
        /// distance from it to each new point, so it must belong to the same trip or the distance
        /// would be wrong.
        /// </summary>
        private PathPoint LastPathPoint { get; set; }
        /// <summary>
        /// The last fix accepted by HandleLocationMessage. StopTrip and SaveTripCast prefer it over
        /// the raw location, and a successful stop clears it.
        /// </summary>
        private MvxGeoLocation _lastTripPosition;
        /// <summary>
        /// Holds the id of the trip while StopTrip runs. Through TripEnding, it stops location
        /// messages from adding path points during the stop.
        /// </summary>
        private int? TripEndingId;

        /// <summary>
        /// Resolves the services it needs from the MvvmCross container. A null resolution throws
        /// ArgumentNullException with the type name, so a missing registration fails at
        /// construction instead of on first use.
        /// </summary>
        public TripService()
        {
            _appConfig = Mvx.IoCProvider.Resolve<IAppConfig>() ?? throw new ArgumentNullException(nameof(IAppConfig));
            _mediaService = Mvx.IoCProvider.Resolve<MediaService>() ?? throw new ArgumentNullException(nameof(MediaService));
            _usgsGageService = Mvx.IoCProvider.Resolve<IUsgsGageService>() ?? throw new ArgumentNullException(nameof(IUsgsGageService));
            _weatherDataService = Mvx.IoCProvider.Resolve<WeatherDataService>() ?? throw new ArgumentNullException(nameof(WeatherDataService));
            _locationService = Mvx.IoCProvider.Resolve<ILocationService>() ?? throw new ArgumentNullException(nameof(ILocationService));
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>() ?? throw new ArgumentNullException(nameof(IMvxMessenger));
            _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>() ?? throw new ArgumentNullException(nameof(TripDataService));
            _waypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>() ?? throw new ArgumentNullException(nameof(WaypointDataService));
            _weatherConditionsDataService = Mvx.IoCProvider.Resolve<WeatherConditionsDataService>() ?? throw new ArgumentNullException(nameof(WeatherConditionsDataService));
            _catchDataService = Mvx.IoCProvider.Resolve<ICatchDataService>() ?? throw new ArgumentNullException(nameof(ICatchDataService));
            _currentGearService = Mvx.IoCProvider.Resolve<CurrentGearService>() ?? throw new ArgumentNullException(nameof(CurrentGearService));
            _badgesService = Mvx.IoCProvider.Resolve<IBadgesService>() ?? throw new ArgumentNullException(nameof(IBadgesService));
            _bodyOfWaterRepo = Mvx.IoCProvider.Resolve<BodyOfWaterRepository>() ?? throw new ArgumentNullException(nameof(BodyOfWaterRepository));
            // The timer is created idle here, and StartWeatherTimer sets its schedule later.
            _weatherTimer = new Timer(GetCurrentConditions);
        }

        /// <summary>
        /// The steps run in this order: subscribe the handlers, resolve the late services, then
        /// restore the stored trip. The weather timer and the WaypointsLoadedMessage are started
        /// only when a running trip was found, so an unfinished trip picks up again after a
        /// restart.
        /// </summary>
        public void StartService()
        {
            _listenerLocationMessage.Subscribe(HandleLocationMessage);
            _deviceStatusMessageListener.Subscribe(HandleDeviceStatusMessage);
            _devicesService = Mvx.IoCProvider.Resolve<IDevicesService>() ?? throw new ArgumentNullException(nameof(IDevicesService));
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException(nameof(ApiService));
            LoadTrip();
            if (TripRunning)
            {
                StartWeatherTimer();
                _messenger.Publish(new WaypointsLoadedMessage(this));
            }
        }

        /// <summary>
        /// Clears the in-memory state, then loads the stored current trip. A trip that is already
        /// ended, or that CheckAndFixPartiallyEndedTrip can close from its EndTrip waypoint, is
        /// left unloaded, so Trip stays null. A storage failure also leaves Trip null.
        /// </summary>
        private void LoadTrip()
        {
            Trip = null;
            LastPathPoint = null;
            var result = _tripDataService.GetCurrentTrip();
            if (result.Success)
            {
                var trip = result.Payload;
                // A true result means the trip should not be treated as running, so the method
                // returns before Trip is assigned.
                if (trip == null || CheckAndFixPartiallyEndedTrip(trip)) return;
                Trip = trip;
                var pathResult = _tripDataService.GetPathForTrip(Trip.Id.Value);
                if (pathResult.Success && pathResult.Payload.Any())
                {
                    // Continues from the newest stored point, so distance added after a reload
                    // starts from where the path left off.
                    LastPathPoint = pathResult.Payload.OrderByDescending(pp => pp.Timestamp).First();
                }
            }
        }

        /// <summary>
        /// Returns true when the trip is over: null, TripEnd already set, or an EndTrip waypoint
        /// found and the trip saved with its end time. Returns false when the waypoint lookup
        /// fails, when no EndTrip waypoint exists, or when the save fails.
        /// </summary>
        private bool CheckAndFixPartiallyEndedTrip(Trip trip)
        {
            if (trip == null) return true;
            if (trip.TripEnd != null) return true;
            var waypointResult = _waypointDataService.GetWaypointsForDrawing(trip.Id.Value);
            if (waypointResult.Failure) return false;
            // Takes the earliest EndTrip waypoint by timestamp when there is more than one.
            var endWaypoint = waypointResult.Payload.OrderBy(w => w.Timestamp).FirstOrDefault(w => w.WaypointType == WaypointType.EndTrip);
            if (endWaypoint == null) return false;
            trip.TripEnd = endWaypoint.Timestamp;
            // With TripEnd now set, this is TripEnd minus TripStart. For example, a start at 08:00
            // and an end waypoint at 11:15 give 3h15m.
            trip.ActiveTime = TripRunningTime(trip.TripStart, trip.TripEnd);
            var saveResult = _tripDataService.SaveTrip(trip);
            return saveResult.Success;
        }

        /// <summary>
        /// Accepts a fix, starts weather fetching on the first usable fix when no weather data
        /// exists yet, and appends a path point while a trip is running and not stopping.
        /// </summary>
        private void HandleLocationMessage(LocationMessage message)
        {
            var location = message.LocationEstimated;
            // A null fix or one exactly at latitude 0 and longitude 0 is treated as no position
            // and is ignored.
            if (location?.Coordinates == null || (location.Coordinates.Latitude == 0 && location.Coordinates.Longitude == 0))
            {
                return;
            }
            // A fix that Matches the last accepted one is dropped, so repeated identical fixes add
            // no path points or distance.
            if (location.Matches(_lastTripPosition)) return;
            // This is true only for the first accepted fix, or the first one after a stop cleared
            // _lastTripPosition. GetCurrentConditions still does nothing unless a trip is running.
            if (_lastTripPosition == null && !_weatherDataService.HasWeatherData)
            {
                StartWeatherTimer();
            }
            _lastTripPosition = location;
            // While StopTrip is running, TripEnding blocks this so that its END point is the last
            // one on the path.
            if (TripRunning && !TripEnding)
            {
                AddToTripPathAndSaveTrip((decimal)_lastTripPosition.Coordinates.Latitude, (decimal)_lastTripPosition.Coordinates.Longitude);
            }
        }

        /// <summary>
        /// When a device connects during a running trip, the device's gear is added to the gear
        /// snapshot of the trip's StartTrip waypoint, so gear linked after the start is still
        /// recorded with the trip.
        /// </summary>
        private void HandleDeviceStatusMessage(DeviceStatusMessage message)
        {
            if (!TripRunning) return;
            if (message.Status != DeviceStatusMessage.StatusEnum.Connected) return;

            var tripWaypoints = _waypointDataService.GetWaypointsForDrawing(TripId.Value);
            if (tripWaypoints.Failure || !tripWaypoints.Payload.Any()) return;
            // Takes the first StartTrip waypoint in the order the data service returns them. This
            // list is not sorted.
            var earliestWaypoint = tripWaypoints.Payload.FirstOrDefault(w => w.WaypointType == WaypointType.StartTrip);
            if (earliestWaypoint == null) return;
            // Fetches the waypoint again by id, and this copy is the one edited and saved.
            var waypointResult = _waypointDataService.GetWaypoint(earliestWaypoint.Id.Value);
            if(waypointResult.Failure) return;
            var waypoint = waypointResult.Payload;
            var deviceUserGear = message.Device.UserGear;
            if(deviceUserGear?.Id == null) return;
            // Only connected tech and rods map to a reference type. Any other gear type gives null
            // and the method returns without changes.
            var userGearReferenceType = deviceUserGear.GearType switch
            {
                GearType.ConnectedTech => nameof(UserConnectedTech),
                GearType.Rod => nameof(UserRig),
                _ => null
            };
            if (userGearReferenceType == null) return;
            // Skips the save when the same id with the same reference type is already in the
            // snapshot, so reconnecting a device does not add duplicates.
            if (waypoint.GearSnapshot.AllGear.Any(ugr =>
                ugr.Id == deviceUserGear.Id && ugr.Type == userGearReferenceType)) return;
            waypoint.GearSnapshot.AllGear.Add(new UserGearReference
            {
                Id = deviceUserGear.Id.Value,
                Type = userGearReferenceType
            });
            _waypointDataService.SaveWaypoint(waypoint);
        }

        private MvxGeoLocation CurrentUnfilteredLocation => _locationService.LastObservedLocation;

        /// <summary>
        /// Saves a new path point for the current trip. When a previous point exists, it adds the
        /// distance in miles between the two points to Trip.Distance and saves the trip. The result
        /// is the trip save's result when that save runs, and otherwise the path point save's
        /// result. The first point of a trip adds no distance. For example, a second point 0.3
        /// miles from the first raises Distance from 0 to 0.3.
        /// </summary>
        private ServiceResult AddToTripPathAndSaveTrip(decimal latitude, decimal longitude, TripPathPointType? pathType = TripPathPointType.INPROGRESS)
        {
            var newPathPoint = new PathPoint
            {
                Latitude = latitude,
                Longitude = longitude,
                TripId = TripId.GetValueOrDefault(),
                Timestamp = DateTime.Now,
                PointType = pathType.Value
            };
            var saveResult = _tripDataService.SavePathPoint(newPathPoint);
            if (saveResult.Success)
            {
                var lastPathPoint = LastPathPoint;
                if (lastPathPoint != null)
                {
                    var trip = Trip;
                    trip.Distance = trip.Distance + MappingUtilities.Distance(
                        Convert.ToDouble(lastPathPoint.Latitude),
                        Convert.ToDouble(lastPathPoint.Longitude),
                        Convert.ToDouble(newPathPoint.Latitude),
                        Convert.ToDouble(newPathPoint.Longitude), MappingUtilities.DistanceUnits.Miles);
                    // This save replaces saveResult, so a failed trip save is reported even though
                    // the path point itself was stored.
                    saveResult = _tripDataService.SaveTrip(Trip);
                }
                // Moves on to the new point and notifies map listeners whenever the path point was
                // stored, including when the trip save failed.
                LastPathPoint = newPathPoint;
                _messenger.Publish(new AppendedTripPathMessage(this, new[] { newPathPoint }));
            }
            return saveResult;
        }

        private bool TripEnding => TripEndingId.HasValue;
        /// <summary>
        /// Null when no trip is running, otherwise the stored start time.
        /// </summary>
        public DateTimeOffset? TripStart => !TripRunning
        ? (DateTimeOffset?) null
        : Trip.TripStart;

        /// <summary>
        /// Ends the current trip. TripEndingId is set first so that incoming fixes stop adding
        /// points. The end waypoint is marked while TripId is still set, so it is tied to this
        /// trip. On success the in-memory state is reset and reloaded, then TripEndedMessage goes
        /// out with the old id. Any exception is logged and returned as a generic failure.
        /// </summary>
        public ServiceResult StopTrip(string photoFileName, bool stoppedFromWatch)
        {
            try
            {
                var oldTripId = TripId.GetValueOrDefault();
                TripEndingId = TripId;
                // Prefers the last accepted fix and falls back to the raw observed location. If
                // both are null, the dereference below throws and the catch returns a failure.
                var location = _lastTripPosition ?? CurrentUnfilteredLocation;
                var latitude = (decimal) location.Coordinates.Latitude;
                var longitude = (decimal) location.Coordinates.Longitude;
                MarkWaypoint(latitude, longitude, WaypointType.EndTrip);
                StopWeatherTimer();
                _usgsGageService.ClearGage();
                // ActiveTime is computed while TripEnd is still null, so it measures up to now.
                // For example, a start at 06:00 and a stop at 09:30 give 3h30m.
                Trip.ActiveTime = GetCurrentTripRunningTime();
                Trip.PhotoFileName = photoFileName;
                Trip.TripEnd = DateTimeOffset.Now;
                // Saves the END point. When a previous path point exists, the same call saves the
                // trip with its new ActiveTime, photo, TripEnd and distance.
                var result = AddToTripPathAndSaveTrip(latitude, longitude, TripPathPointType.END);
                if (result.Success)
                {
                    _lastTripPosition = null;
                    TripEndingId = null;
                    LastPathPoint = null;
                    // Reloads from storage. A stored trip with TripEnd set is not kept as current,
                    // so Trip normally becomes null here.
                    LoadTrip();
                    _messenger.Publish(new TripEndedMessage(this, oldTripId, stoppedFromWatch));
                    _badgesService.TripEnded();
                    return ServiceResult.IsSuccess();
                }
                return ServiceResult.IsFailure($"StopTrip | {result.FailureMessage}");
            }
            catch (Exception ex)
            {
                const string msg = "Failed to end trip";
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Used for trips started from the watch. It uses a fixed name, public permissions and
        /// goLive true, with the remaining arguments null.
        /// </summary>
        public async Task<ServiceResult> StartTrip() => await StartTrip("Apple Watch Trip", null, null, null, null, null, null, null, true, Permissions.Public, true);

        /// <summary>
        /// Creates and persists a new trip at the current raw location, then records devices,
        /// publishes start messages, saves the start waypoint with the current gear and the START
        /// path point, and logs analytics. Failures and exceptions come back as ServiceResult
        /// failures rather than thrown errors.
        /// </summary>
        public async Task<ServiceResult> StartTrip(
            string tripName,
            string waterGage,
            string customBodyOfWater,
            int? bodyOfWaterId,
            string notes, 
            Method tripMethod, 
            TripMode? tripMode, 
            bool? locationAlwaysAllowed,
            bool goLive, 
            Permissions permissions = Permissions.Public,
            bool startedFromWatch = false,
            IEnumerable<Guid> participants = null)
        {
            try
            {
                // A trip already running makes this a no-op that reports success. It does not
                // report an error.
                if (TripRunning) return ServiceResult.IsSuccess();
                // The location service is started with a tag naming the caller, and the method
                // fails at once if no location has been observed yet.
                _locationService.Start(nameof(TripService)+"::StartTrip");
                if (CurrentUnfilteredLocation == null)
                {
                    return ServiceResult.IsFailure("Unknown location");
                }
                var locationName = tripName ?? string.Empty;
                var lat = (decimal) CurrentUnfilteredLocation.Coordinates.Latitude;
                var lon = (decimal) CurrentUnfilteredLocation.Coordinates.Longitude;
                var now = DateTimeOffset.Now;
                var phoneInfoService = Mvx.IoCProvider.Resolve<IPhoneInformationService>();
                var phoneInfo = phoneInfoService.GetPhoneInformation();
                Trip = new Trip
                {
                    TripStart = now,
                    LastUpdated = now,
                    OwnerId = LoginManager.UserId,
                    Name = locationName,
                    Latitude = lat,
                    Longitude = lon,
                    Distance = 0,
                    TripMethods = tripMethod == null ? null : new []{tripMethod},
                    Platform = phoneInfo.Platform,
                    OSVersion = phoneInfo.OSVersion,
                    Carrier = phoneInfo.Carrier,
                    AppVersion = phoneInfo.AppVersion,
                    DeviceModel = phoneInfo.DeviceModel,
                    LocationAlwaysAllowed = locationAlwaysAllowed,
                    TripMode = tripMode,
                    Permissions = permissions,
                    Participants = participants ?? new Guid[0],
                    Notes = notes
                };
                // A custom body-of-water name takes precedence over an id, and with neither given
                // the trip has no BodyOfWater.
                if (!string.IsNullOrWhiteSpace(customBodyOfWater))
                {
                    Trip.BodyOfWater = new BodyOfWater {Name = customBodyOfWater};
                }
                else if (bodyOfWaterId != null)
                {
                    Trip.BodyOfWater = new BodyOfWater {Id = bodyOfWaterId.Value};
                }
                if (!string.IsNullOrWhiteSpace(waterGage))
                {
                    Trip.WaterSourceName = waterGage;
                }
                if (goLive)
                {
                    Trip.PermaLinkId = Guid.NewGuid().ToString();
                }
                // Persists the trip. On failure the data-layer result is logged and returned
                // unchanged, and nothing else, such as the timer, messages or waypoints, is
                // started.
                var dataTripResult = _tripDataService.StartTrip(Trip);
                if(dataTripResult.Failure)
                {
                    LoggingService.LogServiceResult(dataTripResult, "Failed to start trip");
                    return dataTripResult;
                }
                StartWeatherTimer();
                var devices = await _devicesService.GetCurrentDevices();
                // Only currently connected devices are recorded. Flic 1 and Flic 2 buttons count
                // as bullseye events and trackers as tracker events, and any other type is
                // skipped.
                foreach (var device in devices.Where(d=>d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected))
                {
                    var tripEventType = TripTimeTrackType.BULLSEYECONNECTED;
                    if(device.DeviceType == DeviceType.Flic1 || device.DeviceType == DeviceType.Flic2)
                    {
                        tripEventType = TripTimeTrackType.BULLSEYECONNECTED;
                    }
                    else if(device.DeviceType == DeviceType.Tracker)
                    {
                        tripEventType = TripTimeTrackType.TRACKERCONNECTED;
                    }
                    else
                    {
                        continue;
                    }
                    var deviceTtt = new TripTimeTrack
                    {
                        TripEventType = tripEventType,
                        DeviceId = device.MacAddress,
                        TripId = TripId.GetValueOrDefault(),
                        EventTime = DateTimeOffset.Now
                    };
                    _tripDataService.SaveTripTimeTrack(deviceTtt);
                    // The health report goes to the API service and is not awaited, so its result
                    // does not affect starting the trip.
                    _apiService.SaveConnectedDeviceHealth(device.MacAddress, DateTimeOffset.Now, device.BatteryLevelValue, 0).Ignore();
                }
                // A failure while publishing is only logged, so the start waypoint and path point
                // are still saved.
                try
                {
                    _messenger.Publish(new TripStartedMessage(this, TripId.GetValueOrDefault(), TripIsLive,
                        startedFromWatch));
                    _messenger.Publish(new TripsSavedMessage(this, new List<LocalStorage.Models.Trips.Trip> { dataTripResult.Payload }));
                }
                catch (Exception exp)
                {
                    LoggingService.LogException(exp, "Failed to publish start trip message.");
                }
                // Reads the position again because time has passed during the awaited device
                // query.
                lat = (decimal) CurrentUnfilteredLocation.Coordinates.Latitude;
                lon = (decimal) CurrentUnfilteredLocation.Coordinates.Longitude;
                var currentGear = await _currentGearService.GetCurrentGear();
                // The start waypoint carries the current gear snapshot, which
                // HandleDeviceStatusMessage later extends when devices connect.
                MarkWaypoint(lat, lon, WaypointType.StartTrip, currentGear: currentGear);
                // The result of this START point save is not checked, and success is returned
                // regardless.
                AddToTripPathAndSaveTrip(lat,lon, TripPathPointType.START);
                LogStartTripEvent(locationName, lat, lon);
                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = $"Failed to start trip: {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Sends a TripStarted analytics event with invariant-culture coordinates and flags for the
        /// gear and water gauge in use. Logging errors are caught so they never fail the start.
        /// </summary>
        private void LogStartTripEvent(string locationName, decimal lat, decimal lon)
        {
            try
            {
                var options = new Dictionary<string, string>
                {
                    {"latitude", lat.ToString(CultureInfo.InvariantCulture)},
                    {"longitude", lon.ToString(CultureInfo.InvariantCulture)},
                    {"hasRod", _currentGearService.UserRigId.HasValue.ToString()},
                    {"hasFly", _currentGearService.UserFlyId.HasValue.ToString()},
                    {"hasLure", _currentGearService.UserLureId.HasValue.ToString()},
                    {"hasBait", _currentGearService.UserBaitId.HasValue.ToString()},
                    {"hasWater", (!string.IsNullOrWhiteSpace(_usgsGageService.CurrentGageName)).ToString()},
                    {"tripId", TripId.ToString()},
                    {"tripName", locationName}
                };
                LoggingService.LogEvent("TripStarted", options: options);
            }
            catch (Exception exp)
            {
                LoggingService.LogException(exp, "Failed to log TripStarted event");
            }
        }

        /// <summary>
        /// Stopping first resets any schedule. Then a due time of zero fires the first fetch right
        /// away on a thread-pool thread, and later fetches follow every five minutes.
        /// </summary>
        private void StartWeatherTimer()
        {
            StopWeatherTimer();
            const double minutes = 5;
            var val = TimeSpan.FromMinutes(minutes);
            _weatherTimer.Change(TimeSpan.FromMilliseconds(0), val);
        }

        private void StopWeatherTimer()
        {
             // Infinite due time and period disable the timer without disposing it, so
             // StartWeatherTimer can reuse it.
             _weatherTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Timer callback. It returns when no trip is running or when a previous fetch still holds
        /// the semaphore, so ticks never overlap. It updates weather for the trip and the current
        /// gauge and stores the conditions under the trip id. Exceptions are logged, and the permit
        /// is released in the finally block.
        /// </summary>
        private async void GetCurrentConditions(object state)
        {
            if (!TripRunning)
                return;
            if (_weatherSemaphore.CurrentCount == 0)
                return;
            await _weatherSemaphore.WaitAsync();
            try
            {
                await _weatherDataService.UpdateWeatherData(Trip, _usgsGageService.CurrentGageNumber);
                if (_weatherDataService.HasWeatherData)
                {
                    LoggingService.LogEvent("WeatherDataUpdated", null, null, false);
                    if (_weatherDataService.HasWeatherData)
                    {
                        var weatherConditions = _weatherDataService.CurrentConditions;
                        _weatherConditionsDataService.SaveWeatherConditions(weatherConditions, TripId.Value);
                    }
                    LoggingService.LogEvent("WeatherDataUpdatedCompleted", null, null, false);
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(e);
            }
            finally
            {
                _weatherSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns zero when no trip is running. Otherwise it returns the time from start to end,
        /// or to now when the trip has not ended. For example, a start 45 minutes ago with no end
        /// gives 45 minutes.
        /// </summary>
        public TimeSpan GetCurrentTripRunningTime()
        {
            if (!TripRunning) return TimeSpan.Zero;
            if (Trip == null) return TimeSpan.Zero;
            return TripRunningTime(Trip.TripStart, Trip.TripEnd);
        }

        private TimeSpan TripRunningTime(DateTimeOffset start, DateTimeOffset? end)
        {
            // A set end fixes the span, while an open trip keeps growing with the clock.
            return end != null ? end.Value - start : DateTimeOffset.Now - start;
        }

        /// <summary>
        /// Replaces a waypoint's photo: any existing file is deleted first, then the new bytes, if
        /// any, are stored and their file name is saved on the waypoint. Passing null bytes removes
        /// the photo and clears the name.
        /// </summary>
        public ServiceResult SaveOrUpdateWaypointPhoto(Waypoint waypoint, byte[] photoBytes)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(waypoint.PhotoFileName))
                {
                    var filePath = Path.Combine(FileManager.GetUserDataPath(), waypoint.PhotoFileName);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
                string photoFileName = photoBytes != null
                    ? SavePhotoToFileSystem(photoBytes)
                    : null;
                waypoint.PhotoFileName = photoFileName;
                var saveResult = _waypointDataService.SaveWaypoint(waypoint);
                return saveResult.Success 
                    ? ServiceResult.IsSuccess() 
                    : ServiceResult.IsFailure(saveResult.FailureMessage);
            }
            catch (Exception ex)
            {
                const string msg = "Failed to save photo";
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Marks a waypoint at the raw observed location. It fails with a GPS message when no
        /// location is known, and otherwise hands off to the coordinate overload.
        /// </summary>
        public ServiceResult<Waypoint> MarkWaypoint(WaypointType waypointType, byte[] photoBytes = null,
            WaypointSource source = WaypointSource.App, string deviceMacAddress = null)
        {
            var location = CurrentUnfilteredLocation;
            if (location == null)
            {
                return  ServiceResult<Waypoint>.IsFailure("GPS is unavailable.");
            }
            var latitude = (decimal) location.Coordinates.Latitude;
            var longitude = (decimal) location.Coordinates.Longitude;
            return MarkWaypoint(latitude, longitude, waypointType, photoBytes:photoBytes, source:source, deviceMacAddress:deviceMacAddress);
        }

        /// <summary>
        /// Builds the waypoint, saves it, and returns the save result. The pin event is logged
        /// after the save whatever its outcome, but a failure in building the waypoint returns
        /// before any save or log.
        /// </summary>
        public ServiceResult<Waypoint> MarkWaypoint(decimal latitude, decimal longitude,
            WaypointType waypointType, string notes = null, byte[] photoBytes = null, WaypointSource source = WaypointSource.App, 
            DateTimeOffset? time = null, string deviceMacAddress = null, GearSnapshot currentGear = null)
        {
            var waypointResult = CreateWaypoint(latitude, longitude, waypointType, notes, photoBytes, source, time, deviceMacAddress, currentGear);
            if (waypointResult.Failure) return waypointResult;
            waypointResult = _waypointDataService.SaveWaypoint(waypointResult.Payload);
            LogSavePinEvent(latitude, longitude, waypointType, photoBytes, source);
            return waypointResult;
        }

        /// <summary>
        /// Builds an unsaved waypoint. The photo is written to storage first so its file name can
        /// be recorded. The timestamp defaults to now, and any exception becomes a failure result
        /// carrying the message.
        /// </summary>
        private ServiceResult<Waypoint> CreateWaypoint(decimal latitude, decimal longitude,
            WaypointType waypointType, string notes = null, byte[] photoBytes = null, WaypointSource source = WaypointSource.App, 
            DateTimeOffset? time = null, string deviceMacAddress = null, GearSnapshot currentGear = null)
        {
            try
            {
                var timestamp = time ?? DateTimeOffset.Now;
                string photoFileName = null;
                if (photoBytes != null)
                {
                    photoFileName = SavePhotoToFileSystem(photoBytes);
                }
                var waypoint = new Waypoint
                {
                    Latitude = latitude,
                    Longitude = longitude,
                    TripId = TripId,
                    Timestamp = timestamp,
                    LastUpdated = timestamp,
                    Notes = notes,
                    PhotoFileName = photoFileName,
                    WaypointType = waypointType,
                    Pinned = !TripRunning && waypointType != WaypointType.EndTrip && waypointType != WaypointType.StartTrip,
                    WaypointSource = (int)source,
                    SourceDeviceId = deviceMacAddress,
                    GearSnapshot = currentGear
                };
                // Attaches the latest weather snapshot, which is null outside a running trip or
                // before weather has loaded.
                waypoint.WeatherConditions = GetWeatherConditions();
                return ServiceResult<Waypoint>.IsSuccess(waypoint);
            }
            catch(Exception exp)
            {
                return ServiceResult<Waypoint>.IsFailure(exp.Message);
            }
        }

        /// <summary>
        /// Returns the service's current conditions only while a trip is running and weather data
        /// is present, otherwise null.
        /// </summary>
        private WeatherConditions GetWeatherConditions()
        {
            if (!TripRunning) return null;
            WeatherConditions weatherConditions = null;
            if (_weatherDataService.HasWeatherData)
            {
                weatherConditions = _weatherDataService.CurrentConditions;
            }
            return weatherConditions;
        }

        /// <summary>
        /// Sends a SaveTripPin analytics event, and any logging error is caught so it cannot affect
        /// the save that triggered it.
        /// </summary>
        private void LogSavePinEvent(decimal latitude, decimal longitude, WaypointType waypointType, byte[] photoBytes, WaypointSource source)
        {
            try
            {
                var options = new Dictionary<string, string>
                {
                    {"tripId", TripId.ToString()},
                    {"pinType", waypointType.ToString()},
                    {"latitude", latitude.ToString(CultureInfo.InvariantCulture)},
                    {"longitude", longitude.ToString(CultureInfo.InvariantCulture)},
                    {"hasPhoto", (photoBytes != null).ToString()},
                    {"hasWeatherData", _weatherDataService.HasWeatherData.ToString()},
                    {"source", source.ToString()}
                };
                LoggingService.LogEvent("SaveTripPin", options: options);
            }
            catch (Exception exp)
            {
                LoggingService.LogException(exp, "Failed to log trip pin event");
            }
        }

        /// <summary>
        /// Records a cast at the last accepted or raw position. With no running trip or no known
        /// position it returns without saving anything.
        /// </summary>
        public void SaveTripCast()
        {
            if (!TripRunning) return;
            var cast = new Cast
            {
                TripId = TripId.GetValueOrDefault(),
                Timestamp = DateTimeOffset.Now,
            };
            var location = _lastTripPosition ?? CurrentUnfilteredLocation;
            if (location == null) return;
            cast.Latitude = (decimal) location.Coordinates.Latitude;
            cast.Longitude = (decimal) location.Coordinates.Longitude;
            _tripDataService.SaveCast(cast);
        }

        /// <summary>
        /// Edits an existing catch and its waypoint: species, notes, gear, photo, weight and
        /// length. Both records must load, or their failure message is returned. Any exception is
        /// logged and returned as a generic failure.
        /// </summary>
        public ServiceResult UpdateCatch(int catchId, string notes, decimal? weight, decimal? length, int? subSpeciesId, byte[] catchPhoto, GearSnapshot gearSnapshot)
        {
            try
            {
                var catchResult = _catchDataService.GetCatch(catchId);
                if (catchResult.Failure || catchResult.Payload == null)
                {
                    return ServiceResult.IsFailure(catchResult.FailureMessage);
                }
                var theCatch = catchResult.Payload;
                var waypointResult = _waypointDataService.GetWaypoint(theCatch.WaypointId);
                if (waypointResult.Failure || waypointResult.Payload == null)
                {
                    return ServiceResult.IsFailure(waypointResult.FailureMessage);
                }
                var waypoint = waypointResult.Payload;
                theCatch.SubSpeciesId = subSpeciesId;
                waypoint.Notes = notes;
                waypoint.GearSnapshot = gearSnapshot;
                string photoFileName = null;
                // The new photo is stored before the old file is deleted, and passing null removes
                // the existing photo.
                if (catchPhoto != null)
                {
                    photoFileName = SavePhotoToFileSystem(catchPhoto);
                }
                if (!string.IsNullOrWhiteSpace(waypoint.PhotoFileName))
                {
                    var filePath = Path.Combine(FileManager.GetUserDataPath(), waypoint.PhotoFileName);
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
                waypoint.PhotoFileName = photoFileName;
                // Weight and length are stored as invariant-culture strings, and an empty string
                // stands for no value. For example, 2.5 becomes "2.5" whatever the device locale.
                theCatch.Weight = weight != null ? weight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                theCatch.Length = length != null ? length.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                var saveResult = _catchDataService.SaveCatch(theCatch, waypoint);
                // The edit event is logged only after a successful save.
                if (saveResult.Failure) return saveResult;
                LogUpdateCatchEvent(theCatch);
                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                const string msg = "Failed to UpdateCatch";
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Sends an EditFishCaught event. The weight and length strings are sent as they are, so an
        /// empty value appears as an empty string.
        /// </summary>
        private void LogUpdateCatchEvent(Catch theCatch)
        {
            try
            {
                var options = new Dictionary<string, string>
                {
                    {"hasRod", _currentGearService.UserRigId.HasValue.ToString()},
                    {"hasFly", _currentGearService.UserFlyId.HasValue.ToString()},
                    {"hasLure", _currentGearService.UserLureId.HasValue.ToString()},
                    {"hasBait", _currentGearService.UserBaitId.HasValue.ToString()},
                    {"tripId", TripId.ToString()},
                    {"hasWeight", theCatch.Weight},
                    {"hasLength", theCatch.Length}
                };
                LoggingService.LogEvent("EditFishCaught", options: options);
            }
            catch (Exception exp)
            {
                LoggingService.LogException(exp, "Failed to log EditFishCaught event");
            }
        }

        /// <summary>
        /// Records a catch. Missing coordinates are taken from the raw location, and none or 0,0 is
        /// a GPS failure. It builds the catch and an unsaved catch waypoint, then SaveCatch stores
        /// them together. If that save fails, the waypoint is deleted through the waypoint data
        /// service and the failure is returned.
        /// </summary>
        public ServiceResult RecordCatch(decimal? latitude = null, decimal? longitude = null, string notes = null, decimal? weight = null, decimal? length = null, DateTimeOffset? catchTime = null, int? subSpeciesId = null, byte[] catchPhoto = null, WaypointSource source = WaypointSource.App, string deviceMacAddress = null, GearSnapshot gearSnapshot = null)
        {
            try
            {
                // Both coordinates are replaced when either one is null, so a lone latitude is
                // never mixed with a device longitude.
                if (latitude == null || longitude == null)
                {
                    var location = CurrentUnfilteredLocation;
                    if (location == null || (location.Coordinates.Latitude == 0 && location.Coordinates.Longitude == 0))
                    {
                        var failure = ServiceResult.IsFailure("GPS is unavailable.");
                        LoggingService.LogServiceResult(failure);
                        return failure;
                    }
                    latitude = (decimal) location.Coordinates.Latitude;
                    longitude = (decimal) location.Coordinates.Longitude;
                }
                var waypointTime = DateTimeOffset.Now;
                // When no catch time is given, now is used, and this time becomes the waypoint's
                // timestamp.
                catchTime = catchTime ?? waypointTime;

                var theCatch = new Catch
                {
                    SubSpeciesId = subSpeciesId,
                    Weight = weight != null ? weight.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
                    Length = length != null ? length.Value.ToString(CultureInfo.InvariantCulture) : string.Empty
                };
                // The analytics event is sent before the waypoint is built, so it is logged even
                // when a later step fails.
                LogFishCaughtEvent(source, latitude.Value, longitude.Value, theCatch);

                var waypointResult = CreateWaypoint(latitude.Value, longitude.Value, WaypointType.Catch, notes, catchPhoto, source, catchTime, deviceMacAddress, gearSnapshot);
                if (waypointResult.Failure)
                {
                    LoggingService.LogServiceResult(waypointResult, "Failed to mark catch waypoint");
                    return ServiceResult.IsFailure(waypointResult.FailureMessage);
                }

                var catchResult = _catchDataService.SaveCatch(theCatch, waypointResult.Payload);
                if (catchResult.Success)
                {
                    // Listeners are told about the catch only after it has been saved.
                    _messenger.Publish(new FishCaughtMessage(this, theCatch));
                }
                else
                {
                    _waypointDataService.DeleteWaypoint(waypointResult.Payload);
                    return ServiceResult.IsFailure(catchResult.FailureMessage);
                }
                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                const string msg = "Failed to RecordCatch";
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Sends a FishCaught analytics event with the catch position, gear flags, gauge flag,
        /// weight, length and source, and catches any logging error.
        /// </summary>
        private void LogFishCaughtEvent(WaypointSource source, decimal lat, decimal lon, Catch theCatch)
        {
            try
            {
                var options = new Dictionary<string, string>
                {
                    {"latitude", lat.ToString(CultureInfo.InvariantCulture)},
                    {"longitude", lon.ToString(CultureInfo.InvariantCulture)},
                    {"hasRod", _currentGearService.UserRigId.HasValue.ToString()},
                    {"hasFly", _currentGearService.UserFlyId.HasValue.ToString()},
                    {"hasLure", _currentGearService.UserLureId.HasValue.ToString()},
                    {"hasBait", _currentGearService.UserBaitId.HasValue.ToString()},
                    {"hasWater", (!string.IsNullOrWhiteSpace(_usgsGageService.CurrentGageName)).ToString()},
                    {"tripId", TripId.ToString()},
                    {"hasWeight", theCatch.Weight},
                    {"hasLength", theCatch.Length},
                    {"source", source.ToString()}
                };
                LoggingService.LogEvent("FishCaught", options: options);
            }
            catch (Exception exp)
            {
                LoggingService.LogException(exp, "Failed to log FishCaught event");
            }
        }

        /// <summary>
        /// Returns null for null data. Otherwise the media service stores the bytes and returns the
        /// file name kept on waypoints and trips.
        /// </summary>
        private string SavePhotoToFileSystem(byte[] photoData)
        {
            if (photoData == null) return null;
            return _mediaService.StorePhoto(photoData);
        }

        /// <summary>
        /// Imports vision trips. For each trip it saves the trip, a start waypoint at the first
        /// catch, an end waypoint at the last catch, and for every catch a waypoint, a catch record
        /// and a path point. The first failure is returned at once, and records saved before it
        /// remain. TripsSavedMessage is published only once every trip has been saved.
        /// </summary>
        public ServiceResult SaveVisionTrips(IEnumerable<ZaldevanVisionTrip> visionTrips)
        {
            var saved = new List<PelraRio.LocalStorage.Models.Trips.Trip>();
            foreach (var visionTrip in visionTrips)
            {
                var trip = visionTrip.ToTrip();
                // A vision trip that converts to null is skipped and is not counted as a failure.
                if(trip == null) continue;
                var saveTripResult = _tripDataService.SaveTrip(trip);
                if (saveTripResult.Failure) return saveTripResult;
                // The new local trip id ties the waypoints and path points that follow to this
                // trip.
                var tripId = saveTripResult.Payload;
                var data = trip.ToData();
                data.Id = tripId;
                saved.Add(data);
                var startGeo = visionTrip.FirstCatch;
                var endGeo = visionTrip.LastCatch;
                var startWaypoint = new Waypoint
                {
                    Latitude = (decimal)startGeo.GeoLocation.Latitude,
                    Longitude = (decimal)startGeo.GeoLocation.Longitude,
                    TripId = tripId,
                    Timestamp = startGeo.TimeStamp,
                    LastUpdated = DateTimeOffset.Now,
                    WaypointType = WaypointType.StartTrip,
                    Pinned = false,
                    WaypointSource = (int)WaypointSource.App
                };
                var startSaveResult = _waypointDataService.SaveWaypoint(startWaypoint);
                if (startSaveResult.Failure) return startSaveResult;
                LogSavePinEvent(startWaypoint.Latitude, startWaypoint.Longitude, startWaypoint.WaypointType, null, WaypointSource.App);
                var endWaypoint = new Waypoint
                {
                    Latitude = (decimal) endGeo.GeoLocation.Latitude,
                    Longitude = (decimal) endGeo.GeoLocation.Longitude,
                    TripId = tripId,
                    Timestamp = endGeo.TimeStamp,
                    LastUpdated = DateTimeOffset.Now,
                    WaypointType = WaypointType.EndTrip,
                    Pinned = false,
                    WaypointSource = (int)WaypointSource.App
                };
                var endSaveResult = _waypointDataService.SaveWaypoint(endWaypoint);
                if (endSaveResult.Failure) return endSaveResult;
                LogSavePinEvent(endWaypoint.Latitude, endWaypoint.Longitude, endWaypoint.WaypointType, null,
                    WaypointSource.App);
                foreach (var visionCatch in visionTrip.Catches)
                {
                    // The temporary photo is kept so the catch waypoint can point to it by file
                    // name.
                    _mediaService.KeepTempPhoto(visionCatch.PhotoFileName);
                    var catchWaypoint = new Waypoint
                    {
                        Latitude = (decimal)visionCatch.GeoLocation.Latitude,
                        Longitude = (decimal)visionCatch.GeoLocation.Longitude,
                        TripId = tripId,
                        Timestamp = visionCatch.TimeStamp,
                        LastUpdated = DateTimeOffset.Now,
                        WaypointType = WaypointType.Catch,
                        Pinned = false,
                        PhotoFileName = visionCatch.PhotoFileName,
                        WaypointSource = (int)WaypointSource.App
                    };
                    var catchSaveResult = _waypointDataService.SaveWaypoint(catchWaypoint);
                    if(catchSaveResult.Failure) return catchSaveResult;
                    var aCatch = new Catch
                    {
                        WaypointId = catchSaveResult.Payload.Id.Value,
                    };
                    var finalCatchSaveResult = _catchDataService.SaveCatch(aCatch, catchSaveResult.Payload);
                    if (finalCatchSaveResult.Failure) return finalCatchSaveResult;
                    LogSavePinEvent(catchWaypoint.Latitude, catchWaypoint.Longitude, catchWaypoint.WaypointType, null,
                        WaypointSource.App);
                    // The type is chosen by reference equality with the first and last catch. A
                    // catch that is both, as in a one-catch trip, gets START. In a three-catch
                    // trip the middle catch gets INPROGRESS.
                    var pointType = visionCatch == startGeo
                        ? TripPathPointType.START
                        : visionCatch == endGeo
                            ? TripPathPointType.END
                            : TripPathPointType.INPROGRESS;
                    var pathPoint = new PathPoint
                    {
                        Latitude = (decimal)visionCatch.GeoLocation.Latitude,
                        Longitude = (decimal)visionCatch.GeoLocation.Longitude,
                        TripId = tripId,
                        Timestamp = visionCatch.TimeStamp,
                        LastUpdated = DateTimeOffset.Now,
                        PointType = pointType
                    };
                    var pathPointSaveResult = _tripDataService.SavePathPoint(pathPoint);
                    if(pathPointSaveResult.Failure) return pathPointSaveResult;
                    // One path message is published per catch, so the map can draw the path as it
                    // is imported.
                    _messenger.Publish(new AppendedTripPathMessage(this, new[] { pathPoint }));
                }
            }
            _messenger.Publish(new TripsSavedMessage(this, saved));
            return ServiceResult.IsSuccess();
        }

        /// <summary>
        /// Returns a share link for the current trip. An existing permalink is returned at once.
        /// Otherwise the trip must be loaded, the device online and the trip synced to the server
        /// before the data service is asked for a live link. Cancellation exceptions are passed to
        /// the caller, and other errors become failures.
        /// </summary>
        public async Task<ServiceResult<string>> GoLive(CancellationToken cancelToken = default(CancellationToken))
        {
            if (!string.IsNullOrWhiteSpace(Trip?.PermaLinkId))
            {
               var permalink =  Trip.PermaLinkId;
               if (!permalink.StartsWith("https"))
               {
                   permalink = $"https://{_appConfig.ShareAppDomain}/Live?TripId={permalink}";
               }
               return ServiceResult<string>.IsSuccess(permalink);
            }
            try
            {
                LoadTrip();
                if (Trip == null)
                {
                    return ServiceResult<string>.IsFailure("Please start tracking a trip before going live.");
                }
                if (!CrossConnectivity.Current.IsConnected)
                {
                    return ServiceResult<string>.IsFailure("Unable to connect. Live streaming is unavailable without an Internet connection.");
                }
                // A trip without a server id has not reached the server yet, so the user is asked
                // to retry.
                if(Trip.ServerId == null)
                {
                    return ServiceResult<string>.IsFailure("Sync in progress. Please wait a moment and try again.");
                }
                var liveUrl = await _tripDataService.GetLiveLinkForTrip(Trip);
                if (string.IsNullOrWhiteSpace(liveUrl))
                {
                    LoggingService.LogException(new GoLiveException("LiveUrl was null or empty."));
                    return ServiceResult<string>.IsFailure("Failed to Go live.");
                }
                // Reloads so that TripId and TripIsLive in the message come from the trip as it is
                // now stored.
                LoadTrip();
                _messenger.Publish(new TripLiveMessage(this, TripId.GetValueOrDefault(), TripIsLive));
                return ServiceResult<string>.IsSuccess(liveUrl);
            }
            catch(ConnectivityException)
            {
                return ServiceResult<string>.IsFailure("Unable to connect. Live streaming is unavailable without an Internet connection.");
            }
            catch (Exception e) when(!(e is OperationCanceledException))
            {
                var exception = new GoLiveException($"Go live failed for trip with server id {Trip?.ServerId}", e);
                LoggingService.LogException(exception);
                return ServiceResult<string>.IsFailure("Failed to Go live.");
            }
        }

        /// <summary>
        /// Caches a chosen body of water locally unless it has no id or already exists. LastUpdated
        /// is stored both as ticks and as a string with milliseconds. An insert failure throws
        /// unless the result's payload equals the requested id.
        /// </summary>
        public void SaveBodyOfWaterIfNeeded(BodyOfWaterItemModel bodyOfWaterItemModel)
        {
            if (bodyOfWaterItemModel == null || bodyOfWaterItemModel.Id == null) return;
            var existsResult = _bodyOfWaterRepo.Exists(bodyOfWaterItemModel.Id.Value);
            // A failed existence check is not treated as proof that the body exists, so the insert
            // is still attempted.
            if (existsResult.Success && existsResult.Payload)
            {
                return;
            }
            LocalData.BodyOfWater body = new LocalData.BodyOfWater
            {
                Id = bodyOfWaterItemModel.Id.Value,
                Name = bodyOfWaterItemModel.Name,
                ImageUrl = bodyOfWaterItemModel.ImageUrl,
                LastUpdated = bodyOfWaterItemModel.LastUpdated.Value.Ticks,
                LastUpdatedDto = bodyOfWaterItemModel.LastUpdated.Value.ToStringWithMs(),
                Latitude = bodyOfWaterItemModel.Location.Latitude,
                Longitude = bodyOfWaterItemModel.Location.Longitude
            };
            var result = _bodyOfWaterRepo.Insert(body);
            // A failed insert is tolerated when the returned payload matches the requested id, and
            // otherwise it is raised as an exception.
            if (result.Failure && result.Payload != bodyOfWaterItemModel.Id.Value)
            {
                throw new Exception($"Failed to save body of water {bodyOfWaterItemModel.Id.Value}");
            }
        }
    }
}
