/*
 * Drives the fishing map screen. It restores the saved base map, layers, historical waypoint types
 * and packs, and picks the Google or Esri map SDK from them. It initialises the map at the best
 * known position and draws the pinned, trip, pack and historical waypoint layers through
 * IMapService, sending drawing calls to the UI thread. Messenger listeners and navigation events
 * keep it in step with location updates, trip start and end, new path points, waypoint changes,
 * catches and app state. Catches and bullseye gear changes that arrive while the screen is off or
 * the app is in the background are queued, then shown on the next foreground if they are under two
 * minutes old. Much of the state is static and shared by every instance, including map style,
 * layers, shown packs and waypoint types, positions, the appeared flag and two semaphores.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Adapters;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Attributes;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.EventArgs;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.Packs;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using Rect = PelraRio.Common.Services.Mapping.Rect;

#endregion

namespace PelraRio.Common.ViewModels.FishMode
{
    /// <summary>
    /// Navigation hands in a FishMapBundle through Prepare before Initialize runs; the view talks
    /// back through the commands, the MoveCamera and StopTrip events and the two MvxInteraction
    /// properties.
    /// </summary>
    public class FishMapViewModel : ViewModelBase, IMvxViewModel<FishMapBundle>
    {
        #region Fields

        /// <summary>
        /// Set from the bundle in Prepare and cleared the first time ViewAppeared acts on it, so
        /// the map-layers screen opens at most once per bundle.
        /// </summary>
        private bool _launchMapLayers;
        /// <summary>
        /// Static cache of the last location permission result; once it is Granted,
        /// RequestLocationPermission returns it without asking the platform again for the rest of
        /// the process.
        /// </summary>
        private static PermissionStatus _knownLocationPermission = PermissionStatus.Unknown;
        private static BaseMap _mapStyle = _defaultMapStyle;
        private static BaseMap _defaultMapStyle = BaseMap.Satellite;
        private readonly IUsgsGageService _usgsGageService;

        private readonly IDevicesService _devicesService;
        private readonly IDeviceSpecific _deviceSpecific;
        private readonly CurrentGearService _currentGearService;
        private readonly SubscriptionDataService _subscriptionDataService;
        private readonly IAppConfig _appConfig;
        private readonly MediaService _mediaService;
        private readonly Services.Data.Gear.UserGear.UserRigDataService _userRigDataService;
        private readonly IBadgesService _badgesService;
        private readonly PackRepository _packRepository;
        private readonly IShareService _shareService;
        private readonly SyncTrips _syncTrips;

        private MessageListener<LocationMessage> _messageListenerLocation;
        private MessageListener<TripStartedMessage> _messageListenerTripStarted;
        private MessageListener<FishCaughtMessage> _messageListenerFishCaught;
        private MessageListener<DeviceStatusMessage> _messageListenerDeviceStatusMessage;
        private MessageListener<WaypointSavedMessage> _messageListenerWaypointSavedMessage;
        private MessageListener<WaypointDeletedMessage> _messageListenerWaypointDeletedMessage;
        private MessageListener<WaypointsLoadedMessage> _messageListenerWaypointsLoadedMessage;
        private MessageListener<TripEndedMessage> _listenerTripEnded;
        private MessageListener<AppendedTripPathMessage> _listenerNewTripPathSegment;
        private MessageListener<AppStateTransitionMessage> _listenerAppState;
        private MessageListener<DeviceClickedOutsideOfTripMessage> _listenerDeviceClickedOutsideTrip;

        private MvxInteraction<GenerateTripSnapshot> _interactionGenerateTripSnapshot;
        private MvxInteraction<SetViewpointAction> _interactionSetViewpoint;

        /// <summary>
        /// Every WaypointType whose name does not contain "Trip", so the StartTrip, EndTrip,
        /// PauseTrip and ResumeTrip markers are left out of the default historical filter.
        /// </summary>
        private static readonly List<WaypointType> _defaultHistoricalWaypoints = new(Enum.GetValues(typeof(WaypointType))
            .Cast<WaypointType>()
            .Where(t => !t.ToString().Contains("Trip")));

        /// <summary>
        /// Empty static list used when no layers were saved; Initialize assigns it into
        /// _enabledMapLayers by reference.
        /// </summary>
        private static readonly List<MapLayer> _defaultEnabledMapLayers = new();
        /// <summary>
        /// Guards the single queued-catch slot (_queuedCatch and its timestamp) between
        /// HandleMessage_FishCaught, which fills it, and ShowCatchIfQueued, which takes and clears
        /// it.
        /// </summary>
        private readonly SemaphoreSlim _catchLock = new SemaphoreSlim(1, 1);
        private CatchFishViewModel.Params _queuedCatch;
        private DateTime _queuedCatchTimestamp;
        /// <summary>
        /// Static, so the first-appearance steps in ViewAppeared are shared by all instances and
        /// run again only after ViewDisappeared resets the flag.
        /// </summary>
        private static bool _viewAppeared = false;
        /// <summary>
        /// Static semaphores, one per flow, so catch screens and gear selection screens open one at
        /// a time across every instance of this view model.
        /// </summary>
        private static readonly SemaphoreSlim FishCaughtLock = new(1, 1);
        private static readonly SemaphoreSlim GearChangeLock = new(1, 1);

        /// <summary>
        /// A queued catch older than this when the app returns to the foreground is dropped instead
        /// of shown.
        /// </summary>
        private readonly TimeSpan _catchTimeout = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Per-instance lock around the queued gear change slot (waypoint, device and timestamp),
        /// filled by BullseyeHeld and drained by ShowGearChangeIfQueued.
        /// </summary>
        private Nito.AsyncEx.AsyncLock _gearChangeLock = new();
        private Waypoint _queuedGearChangeWaypoint;
        private IDevice _queuedGearChangeDevice;
        private DateTime _queuedGearChangeTimeStamp;
        private readonly TimeSpan _queuedGearChangeTimeout = TimeSpan.FromMinutes(2);
        private static bool _hasAskedForLocationPermission;
        /// <summary>
        /// Handed to the waypoint type selector both when dropping a new waypoint and when editing
        /// a waypoint's type.
        /// </summary>
        private readonly WaypointType[] _uncreatableWaypoints = {WaypointType.Catch, WaypointType.GearChange};
        /// <summary>
        /// The lists last drawn for each map layer. Pack waypoints are keyed by waypoint id so
        /// RefreshHistoricalWaypoints can skip any waypoint already drawn on the pack layer.
        /// </summary>
        private List<IWaypointForDrawing> _pinnedWaypoints = new ();
        private List<IWaypointForDrawing> _tripWaypoints = new ();
        private List<IWaypointForDrawing> _historicalWaypoints = new ();
        private Dictionary<int, IWaypointForDrawing> _packWaypoints = new ();
        /// <summary>
        /// _loadMapGuard serialises LoadMap calls from Initialize, ViewAppearing and an SDK switch;
        /// _loadWaypointsGuard keeps waypoint reloads from overlapping.
        /// </summary>
        private readonly AsyncLock _loadMapGuard = new AsyncLock();
        private readonly AsyncLock _loadWaypointsGuard = new AsyncLock();
        private bool _viewDestroyed;
        /// <summary>
        /// Created for each attempt of the go-live flow in HandleLiveStatusTapped and cancelled by
        /// PerformStopTrip, so stopping the trip ends the wait for the server id.
        /// </summary>
        private CancellationTokenSource _delayedGoLiveCts;
        private MapSdk? _enabledSdk;
        private MapInit _mapInit;

        public bool _tripRunning;
        private static MvxGeoLocation _defaultLocation;
        private CatchFishViewModel _catchFishViewModel;
        private WaypointTypeSelectionViewModel _addWaypointViewModel;
        private ToolkitViewModel _toolkitViewModel;
        private string _startStopButtonText;
        private string _startStopButtonColor;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the injected services. The trip sync helper is resolved from the IoC container
        /// instead, and stays null if it is not registered there.
        /// </summary>
        public FishMapViewModel(IDevicesService devicesService, IDeviceSpecific deviceSpecific,
            CurrentGearService currentGearService, SubscriptionDataService subscriptionDataService,
            IAppConfig appConfig, MediaService mediaService, IBadgesService badgesService, PackRepository packRepository, IShareService shareService, Services.Data.Gear.UserGear.UserRigDataService userRigDataService, IMapService mapService, IUsgsGageService usgsGageService)
        {
            MapService = mapService;
            _usgsGageService = usgsGageService;
            _subscriptionDataService = subscriptionDataService;
            _appConfig = appConfig;
            _currentGearService = currentGearService;
            _badgesService = badgesService;
            _packRepository = packRepository;
            _shareService = shareService;
            _deviceSpecific = deviceSpecific;
            _devicesService = devicesService;
            _mediaService = mediaService;
            _userRigDataService = userRigDataService;
            Mvx.IoCProvider.TryResolve(out _syncTrips);
            

            // Subscribed at construction rather than in ViewCreated, and released by the finalizer
            // below rather than by ViewDestroy.
            _messageListenerWaypointsLoadedMessage = CreateListenerAndSubscribe<WaypointsLoadedMessage>(HandleMessage_WaypointsLoadedMessage);
        }

        ~FishMapViewModel()
        {
            _messageListenerWaypointsLoadedMessage?.Unsubscribe();
        }

        #endregion

        #region IMvxViewModel Implementation

        /// <summary>
        /// Runs before Initialize; only the map-layers flag is taken from the bundle.
        /// </summary>
        public void Prepare(FishMapBundle bundle)
        {
            _launchMapLayers = bundle.ShowMapLayers;
        }

        /// <summary>
        /// Google is chosen only when it supports both the base map and every enabled layer;
        /// otherwise Esri is used. Both the bindable EnabledSdk and MapService.EnabledSdk are set
        /// so the view and the service agree.
        /// </summary>
        public override async Task Initialize()
        {
            var mapSettings = LoadMapSettings();
            // A base map that was never saved or fails to parse leaves the static _mapStyle as it
            // was.
            if (mapSettings.BaseMap.HasValue)
                _mapStyle = mapSettings.BaseMap.Value;
            
            _enabledMapLayers = mapSettings.MapLayers ?? _defaultEnabledMapLayers;
            if (Services.Mapping.MapService.SupportsBaseMap(MapSdk.Google, _mapStyle) && Services.Mapping.MapService.SupportsMapLayers(MapSdk.Google, _enabledMapLayers))
            {
                EnabledSdk = MapSdk.Google;
                MapService.EnabledSdk = MapSdk.Google;
            }
            else
            {
                EnabledSdk = MapSdk.Esri;
                MapService.EnabledSdk = MapSdk.Esri;
            }

            // With no saved types the default list is used. ShowHistoricalWaypoints is on only
            // when the list holds at least one type, so a saved list that parsed to no types hides
            // the historical layer.
            CurrentShownHistoricalWaypoints = mapSettings.WaypointTypes ?? _defaultHistoricalWaypoints;
            ShowHistoricalWaypoints = CurrentShownHistoricalWaypoints.Any();
            
            CurrentShownPacks = mapSettings.EnabledPacks?.ToList() ?? new List<Pack>();
            
            // Started without awaiting, so Initialize finishes before the map is ready;
            // _loadMapGuard makes the later LoadMap from ViewAppearing wait for this one.
            LoadMap();

            await base.Initialize();
        }

        /// <summary>
        /// Initialises the map once per MapInit value, centred on BestLocation. It then always
        /// reapplies base map and layers and, during a trip, redraws the whole trip path. Setting
        /// MapInit to null, as an SDK switch does, makes the next call initialise again.
        /// </summary>
        private async Task LoadMap()
        {
            using (await _loadMapGuard.LockAsync())
            {
                if (MapInit == null)
                {
                    // If InitializeMap throws, the error is logged and MapInit stays null, so the
                    // next LoadMap tries again.
                    try
                    {
                        var initialLat = BestLocation.Coordinates.Latitude;
                        var initialLon = BestLocation.Coordinates.Longitude;
                    
                        MapInit = await MapService.InitializeMap(initialLat, initialLon);
                        MapService.SetUserLocationEnabled(true, BestLocation.Coordinates);
                        // Not awaited; waypoint loading runs on a background task once the map
                        // exists.
                        LoadWaypoints();

                    }
                    catch (Exception e)
                    {
                        LoggingService.LogException(e, "error initializing Esri Map");
                    }
                }

                await SetMapBaseAndLayers();

                // CreatePathSegments clears the drawn path first, so repeated LoadMap calls do not
                // draw the trip twice.
                if (TripRunning)
                {
                    CreatePathSegments(TripPath);
                }
            }
        }

        #endregion

        #region Properties

        public MapSdk? EnabledSdk
        {
            get => _enabledSdk;
            set => SetProperty(ref _enabledSdk, value);
        }

        public MapInit MapInit
        {
            get => _mapInit;
            set => SetProperty(ref _mapInit, value);
        }

        public bool TripRunning
        {
            get => _tripRunning;
            set
            {
                _tripRunning = value;
                RaisePropertyChanged(nameof(TripRunning));
            }
        }

        public event EventHandler<MoveCameraArgs> MoveCamera;
        public event EventHandler<bool> StopTrip;

        /// <summary>
        /// True only while a catch screen captured by NavigationServiceOnAfterNavigate reports
        /// itself visible; incoming catches and queued work check it so that no second catch screen
        /// opens on top.
        /// </summary>
        private bool CatchFishViewIsVisible => _catchFishViewModel != null && _catchFishViewModel.IsVisible;
        /// <summary>
        /// Premium base maps and layers are allowed when the app config enables all maps or any map
        /// subscription has been bought.
        /// </summary>
        private bool _enablePremium => _appConfig.AllMapsEnabled || _subscriptionDataService.IsSubscriptionPurchased(MapSubscription.Any);

        public string StartStopButtonText
        {
            get => _startStopButtonText;
            set
            {
                _startStopButtonText = value;
                RaisePropertyChanged(nameof(StartStopButtonText));
            }
        }

        public string StartStopButtonColor
        {
            get => _startStopButtonColor;
            set
            {
                _startStopButtonColor = value;
                RaisePropertyChanged(nameof(StartStopButtonColor));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unsubscribes the listener it replaces before subscribing a new one, so re-running
        /// ViewAppeared or a trip start never leaves two live subscriptions for the same handler.
        /// </summary>
        private MessageListener<T> CreateListenerAndSubscribe<T>(Action<T> action, MessageListener<T> priorListener = null) where T : MvxMessage
        {
            priorListener?.Unsubscribe();
            var listener = new MessageListener<T>();
            listener.Subscribe(action);
            return listener;
        }

        /// <summary>
        /// Reloads every waypoint layer on a thread-pool task: pinned first, then trip waypoints,
        /// then packs, then historical. Packs must be refreshed before historical waypoints because
        /// the historical filter reads _packWaypoints. Map drawing calls are sent back to the UI
        /// thread.
        /// </summary>
        private void LoadWaypoints()
        {
            Task.Run(() =>
            {
                try
                {
                    // The token passed is already cancelled, so this call does not wait for a
                    // reload that already holds the guard. If the guard cannot be taken at once,
                    // the OperationCanceledException is swallowed below and this reload is
                    // dropped.
                    using (_loadWaypointsGuard.Lock(new CancellationToken(true)))
                    {
                        //Pinned Waypoints
                        var pinnedWaypoints = WaypointDataService.GetPinnedWaypoints();

                        // On failure the previously loaded pinned list and its drawing are kept.
                        if (pinnedWaypoints.Success)
                        {
                            _pinnedWaypoints = new List<IWaypointForDrawing>(pinnedWaypoints.Payload);
                            RunOnUIThread(() => MapService.DrawPinnedWaypoints(_pinnedWaypoints));
                        }

                        // Trip waypoints are fetched only when a trip is running and has an id;
                        // otherwise the drawn trip path and the trip waypoint list are cleared.
                        if (TripService.TripRunning && TripService.TripId != null)
                        {
                            var tripWaypoints =
                                WaypointDataService.GetWaypointsForDrawing((int)TripService.TripId, default);
                            if (tripWaypoints.Success)
                            {
                                _tripWaypoints = new List<IWaypointForDrawing>(tripWaypoints.Payload);
                            }
                        }
                        else
                        {
                            ClearTripPath();
                            _tripWaypoints.Clear();
                        }

                        // Drawn in both cases, so after a trip ends the trip layer is redrawn from
                        // the cleared list.
                        RunOnUIThread(() => MapService.DrawTripWaypoints(_tripWaypoints));

                        RefreshPackWaypoints();
                        RefreshHistoricalWaypoints();
                    }
                }
                catch (OperationCanceledException)
                {
                    // OK
                }
            });
        }

        /// <summary>
        /// Subscribes the screen's message listeners, builds the default location from the fallback
        /// coordinates, hooks navigation and bullseye events, and creates the two interactions the
        /// view binds to. ViewDestroy undoes the subscriptions and event hooks.
        /// </summary>
        public override void ViewCreated()
        {
            base.ViewCreated();


            _messageListenerLocation = CreateListenerAndSubscribe<LocationMessage>(HandleMessage_CurrentPositionChange);
            _messageListenerTripStarted =
                CreateListenerAndSubscribe<TripStartedMessage>(HandleMessage_TripStarted);
            _messageListenerDeviceStatusMessage =
                CreateListenerAndSubscribe<DeviceStatusMessage>(HandleMessage_DeviceStatusMessage);
            _messageListenerWaypointSavedMessage =
                CreateListenerAndSubscribe<WaypointSavedMessage>(HandleMessage_WaypointSavedMessage);
            _messageListenerWaypointDeletedMessage =
                CreateListenerAndSubscribe<WaypointDeletedMessage>(HandleMessage_WaypointDeletedMessage);
            _listenerNewTripPathSegment = CreateListenerAndSubscribe<AppendedTripPathMessage>(Handle_TripPathAdded);
            _listenerTripEnded = CreateListenerAndSubscribe<TripEndedMessage>(Handle_TripEnded);
            _listenerAppState = CreateListenerAndSubscribe<AppStateTransitionMessage>(HandleMessage_AppState);

            // _defaultLocation is what PositionObserved returns before any fix arrives, so from
            // here on PositionObserved is not null.
            _defaultLocation = new MvxGeoLocation();
            _defaultLocation.Coordinates.Latitude = _fallbackLatitude;
            _defaultLocation.Coordinates.Longitude = _fallbackLongitude;

            NavigationService.DidClose += NavigationServiceOnAfterClose;
            NavigationService.DidNavigate += NavigationServiceOnAfterNavigate;
            // Both interactions must exist before PerformStopTrip or SetViewpoint raise them.
            _interactionGenerateTripSnapshot = new MvxInteraction<GenerateTripSnapshot>();
            _interactionSetViewpoint = new MvxInteraction<SetViewpointAction>();

            _devicesService.BullseyeHeld += BullseyeHeld;

            UpdateTripStatusProperties();
        }

        /// <summary>
        /// Keeps references to the catch, toolkit and waypoint-type screens while they are open, so
        /// an incoming catch or gear change can close them or check their visibility. Navigating to
        /// the login screen drops the catch subscription.
        /// </summary>
        private void NavigationServiceOnAfterNavigate(object sender, IMvxNavigateEventArgs navigateEventArgs)
        {
            if (navigateEventArgs.ViewModel is CatchFishViewModel catchFishViewModel)
            {
                _catchFishViewModel = catchFishViewModel;
            }
            else if (navigateEventArgs.ViewModel is ToolkitViewModel toolkitViewModel)
            {
                _toolkitViewModel = toolkitViewModel;
            }
            else if (navigateEventArgs.ViewModel is WaypointTypeSelectionViewModel waypointTypeSelectionViewModel)
            {
                _addWaypointViewModel = waypointTypeSelectionViewModel;
            }
            else if (navigateEventArgs.ViewModel is InitialLoginViewModel)
            {
                _messageListenerFishCaught?.Unsubscribe();
            }
        }

        /// <summary>
        /// Clears those references when the screens close. Because &amp;&amp; binds tighter than
        /// ||, the catch screen is matched as CatchFishViewModel on Android and as its container on
        /// iOS. Closing the go-live intro refreshes the trip status properties.
        /// </summary>
        private void NavigationServiceOnAfterClose(object sender, IMvxNavigateEventArgs navigateEventArgs)
        {
            if (navigateEventArgs.ViewModel is CatchFishViewModel && _deviceSpecific.Platform == Platform.Android ||
                navigateEventArgs.ViewModel is CatchFishContainerViewModel && _deviceSpecific.Platform == Platform.Ios)
            {
                _catchFishViewModel = null;
            }
            else if(navigateEventArgs.ViewModel is ToolkitViewModel)
            {
                _toolkitViewModel = null;
            }
            else if (navigateEventArgs.ViewModel is WaypointTypeSelectionViewModel)
            {
                _addWaypointViewModel = null;
            }
            else if(navigateEventArgs.ViewModel is GoLiveIntroViewModel)
            {
                UpdateTripStatusProperties();
            }
        }

        /// <summary>
        /// Appends only the new points as one segment, whereas CreatePathSegments clears and
        /// redraws the full path.
        /// </summary>
        private void Handle_TripPathAdded(AppendedTripPathMessage message)
        {
            var pathSegment = new PathSegment
            {
                LinePoints = message.PathPoints.ToList()
            };

            MapService.AddToTripPath(pathSegment, PathWidth);
        }

        /// <summary>
        /// Clears the drawn path and reloads waypoints. Because no trip is running any more, the
        /// background reload also empties the trip waypoint layer.
        /// </summary>
        private void Handle_TripEnded(TripEndedMessage message)
        {
            MapService.SetUserLocationEnabled(true, null);
            ClearTripPath();
            LoadWaypoints();

            UpdateTripStatusProperties();
        }

        /// <summary>
        /// Static, so the last observed position carries over between instances of this view model;
        /// _positionEstimated below is static as well.
        /// </summary>
        private static MvxGeoLocation _positionObserved;

        /// <summary>
        /// The getter falls back to _defaultLocation, so callers get the fallback coordinates until
        /// a real fix arrives. The setter recentres the camera while camera following is on, then
        /// moves the map's user marker when the new value is not null.
        /// </summary>
        public MvxGeoLocation PositionObserved
        {
            get => _positionObserved ?? _defaultLocation;
            private set
            {
                _positionObserved = value;
                
                if (_syncCameraToCurrentPosition)
                {
                    CenterCameraOnMyLocation(false);
                }
                if (_positionObserved != null)
                {
                    MapService.SetUserLocation(_positionObserved?.Coordinates);
                }
            }
        }

        private static MvxGeoLocation _positionEstimated;

        public MvxGeoLocation PositionEstimated
        {
            get => _positionEstimated;
            private set => SetProperty(ref _positionEstimated, value);
        }

        /// <summary>
        /// Every appearance reloads the map. LoadMap skips initialisation when MapInit already
        /// exists but still reapplies style, layers and trip path.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            LoadMap();
        }

        /// <summary>
        /// Prefers the estimated position, then the observed one. Since PositionObserved falls back
        /// to _defaultLocation, FallbackLocation is only reached while _defaultLocation is still
        /// unset.
        /// </summary>
        public MvxGeoLocation BestLocation
        {
            get
            {
                if (PositionEstimated != null)
                    return PositionEstimated;

                if (PositionObserved != null)
                    return PositionObserved;

                return FallbackLocation;
            }
        }

        /// <summary>
        /// Every appearance swaps listeners by trip state: during a trip, device catches are
        /// handled; outside one, device clicks prompt to start a trip. The rest runs only on the
        /// first appearance since the last ViewDisappeared.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            if (TripRunning)
            {
                _listenerDeviceClickedOutsideTrip?.Unsubscribe();
                _messageListenerFishCaught = CreateListenerAndSubscribe<FishCaughtMessage>(HandleMessage_FishCaught, _messageListenerFishCaught);
            }
            else
            {
                _messageListenerFishCaught?.Unsubscribe();
                _listenerDeviceClickedOutsideTrip = CreateListenerAndSubscribe<DeviceClickedOutsideOfTripMessage>(ShowDeviceClickedPrompt, _listenerDeviceClickedOutsideTrip);
            }

            if (_viewAppeared)
                return;
            _viewAppeared = true;
            
            // When the screen was opened with ShowMapLayers, the map-layers screen is shown and
            // location starts without the permission, tutorial and trial steps.
            if (_launchMapLayers)
            {
                _launchMapLayers = false;
                
                MapStyleCommand.Execute();
                InitGeoLocation();
            }
            else
            {
                await Task.Delay(500); // this is necessary to control popup behaviors

                // Location tracking starts only with granted permission; the tutorial and the
                // trial message are then awaited in turn.
                var locationPermissionStatus = await RequestLocationPermission();
                if (locationPermissionStatus == PermissionStatus.Granted)
                {
                    InitGeoLocation();
                }

                await ShowTutorial();

                await ShowTrialMessage();

                if (_syncCameraToCurrentPosition) CenterCameraOnMyLocation(false);
                UpdateTripStatusProperties();
            }
        }

        /// <summary>
        /// Resetting the static flag lets the first-appearance steps run again next time, and no
        /// device-click prompt is offered while the map is hidden.
        /// </summary>
        public override void ViewDisappeared()
        {
            _viewAppeared = false;
            _listenerDeviceClickedOutsideTrip?.Unsubscribe();
            base.ViewDisappeared();
        }

        /// <summary>
        /// Offers to start a trip when a device is used outside a trip, but only while the map is
        /// showing, the screen is on and the app is in the foreground. The prompt's return value is
        /// compared with the button text, so the two strings must match.
        /// </summary>
        private async void ShowDeviceClickedPrompt(DeviceClickedOutsideOfTripMessage obj)
        {
            if (!_viewAppeared)
                return;

            if (!await ScreenOnAndAppForegrounded())
                return;

            var response = await ShowPrompt("No Trip Running", "Start tracking a trip to log catches and waypoints with your device.", "Start Trip", "Cancel");
            
            if (response == "Start Trip")
            {
                StartStopTripCommand.Execute();
            }
        }

        /// <summary>
        /// Returns Granted from the static cache or from a platform check without prompting.
        /// Otherwise it prompts only on the first call or when force is set, and only after
        /// InformUserWhyWeNeedBackgroundLocationAccess returns true. If the user declines that
        /// explanation, _hasAskedForLocationPermission stays false and a later call explains again.
        /// Any exception is logged and reported as Unknown.
        /// </summary>
        private async Task<PermissionStatus> RequestLocationPermission(bool force = false)
        {
            try
            {
                if (_knownLocationPermission == PermissionStatus.Granted)
                    return _knownLocationPermission;

                var permissionGranted = await PermissionsHelper.PermissionIsGranted(Permission.Location);
                if (permissionGranted)
                {
                    _knownLocationPermission = PermissionStatus.Granted;
                    return _knownLocationPermission;
                }

                if (!_hasAskedForLocationPermission || force)
                {
                    if (await InformUserWhyWeNeedBackgroundLocationAccess())
                    {
                        _hasAskedForLocationPermission = true;
                        var status = await PermissionsHelper.CheckOrRequest(Permission.Location);
                        _knownLocationPermission = status;
                        return _knownLocationPermission;
                    }
                }

                return _knownLocationPermission;
            }
            catch (Exception e)
            {
                LoggingService.LogException(e);
                return PermissionStatus.Unknown;
            }

        }

        /// <summary>
        /// The viewed flag is set before awaiting the tutorial, so a second call during the await
        /// does not show it again.
        /// </summary>
        private async Task ShowTutorial()
        {
            if (!FishModeTutorialHasBeenViewed)
            {
                FishModeTutorialHasBeenViewed = true;
                await ShowViewModelAsync<FishModeTutorialViewModel>();
            }
        }

        /// <summary>
        /// Shown once, and only for a trial subscription with an expiration date; that date is
        /// formatted as month name, day and year and appended to the prompt body with a full stop.
        /// A failure while fetching the subscription is logged and leaves the flag unset, so a
        /// later appearance tries again.
        /// </summary>
        private async Task ShowTrialMessage()
        {
            if(PremiumTrialMessageHasBeenShown)
                return;
            
            try
            {
                var (sub, expirationDate) = await _subscriptionDataService.GetSubscription();
                if (sub.HasFlag(MapSubscription.Trial) && expirationDate.HasValue)
                {
                    var dateText = expirationDate.Value.ToString("MMMM d, yyyy");
                    var body = _proTrialPromptBody + dateText + ".";
                    PremiumTrialMessageHasBeenShown = true;
                    await ShowAcknowledgement(_proTrialPromptTitle, body);
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "FishMapViewModel failed to check for trial subscription");
            }
        }

        /// <summary>
        /// Starts the shared location service and seeds both positions from its last known values,
        /// so the map has a location before the next LocationMessage arrives.
        /// </summary>
        private void InitGeoLocation()
        {
            LocationService.Start("FishMapViewModel InitGeoLocation");

            PositionEstimated = LocationService.LastEstimatedLocation;
            PositionObserved = LocationService.LastObservedLocation;
        }

        /// <summary>
        /// The estimated position is set before the observed one, whose setter may recentre the
        /// camera and moves the user marker.
        /// </summary>
        private void HandleMessage_CurrentPositionChange(LocationMessage message)
        {
            PositionEstimated = message.LocationEstimated;
            PositionObserved = message.LocationObserved;
        }

        /// <summary>
        /// Takes and clears the queued catch under _catchLock, so each queued catch is shown at
        /// most once. It opens only while younger than _catchTimeout: a catch queued 90 seconds
        /// earlier is shown, and one queued 3 minutes earlier is discarded.
        /// </summary>
        private async Task ShowCatchIfQueued()
        {
            await _catchLock.WaitAsync();
            var queuedCatch = _queuedCatch;
            _queuedCatch = null;
            var timestamp = _queuedCatchTimestamp;
            _catchLock.Release();
            
            if (queuedCatch != null && DateTime.Now - timestamp < _catchTimeout)
            {
                await ShowViewModelAsync<CatchFishViewModel, CatchFishViewModel.Params>(queuedCatch);
            }
        }

        private void ClearTripPath()
        {
            MapService.ClearTripPath();
        }

        /// <summary>
        /// Replaces the drawn trip path with a single segment built from every point, using the
        /// PathWidth field for its width.
        /// </summary>
        private void CreatePathSegments(PathPoint[] pathPoints)
        {
            ClearTripPath();

            var pathSegment = new PathSegment
            {
                LinePoints = pathPoints.ToList()
            };

            MapService.AddToTripPath(pathSegment, PathWidth);
        }

        /// <summary>
        /// Refreshes the start/stop button and recentres on the user with the zoom reset.
        /// </summary>
        private void HandleMessage_TripStarted(TripStartedMessage message)
        {
            UpdateTripStatusProperties();
            CenterCameraOnMyLocation(true);
        }

        /// <summary>
        /// A saved, deleted or bulk-loaded waypoint each triggers a full reload of all waypoint
        /// layers.
        /// </summary>
        private void HandleMessage_WaypointSavedMessage(WaypointSavedMessage message)
        {
            LoadWaypoints();
        }

        private void HandleMessage_WaypointsLoadedMessage(WaypointsLoadedMessage message)
        {
            LoadWaypoints();
        }

        private void HandleMessage_WaypointDeletedMessage(WaypointDeletedMessage message)
        {
            LoadWaypoints();
        }

        /// <summary>
        /// Device status updates are ignored while devices are being paired; otherwise the base
        /// handling applies.
        /// </summary>
        protected override void HandleMessage_DeviceStatusMessage(DeviceStatusMessage message)
        {
            if (_devicesService.PairingDevices) return;
            base.HandleMessage_DeviceStatusMessage(message);
        }

        /// <summary>
        /// On unlock or foreground, queued work is shown only if the screen is on, the app is in
        /// the foreground and no catch screen is open. The queued catch is handled before the
        /// queued gear change, and other transitions are ignored.
        /// </summary>
        private async void HandleMessage_AppState(AppStateTransitionMessage message)
        {
            switch (message.Transition)
            {
                case AppStateTransitionMessage.AppStateTransition.ScreenUnlocked:
                case AppStateTransitionMessage.AppStateTransition.AppForegrounded:
                    if (await ScreenOnAndAppForegrounded() && !CatchFishViewIsVisible)
                    {
                        await ShowCatchIfQueued();
                        await ShowGearChangeIfQueued();
                    }

                    break;
            }
        }

        /// <summary>
        /// Takes and clears the queued waypoint and device under _gearChangeLock, then drops the
        /// entry if nothing was queued or it is older than two minutes. The test here is &gt;,
        /// while ShowCatchIfQueued uses &lt;, so at exactly two minutes a gear change is still
        /// shown and a catch is not.
        /// </summary>
        private async Task ShowGearChangeIfQueued()
        {
            Waypoint queuedGearChangeWaypoint;
            DateTime timestamp;
            IDevice queuedGearChangeDevice;
            
            using (await _gearChangeLock.LockAsync())
            {
                queuedGearChangeWaypoint = _queuedGearChangeWaypoint;
                _queuedGearChangeWaypoint = null;
                timestamp = _queuedGearChangeTimeStamp;
                queuedGearChangeDevice = _queuedGearChangeDevice;
                _queuedGearChangeDevice = null;
            }
            
            if (queuedGearChangeWaypoint is null)
                return;

            if (DateTime.Now - timestamp > _queuedGearChangeTimeout)
                return;

            // A VirtualRod is identified by its MAC address so SelectNewGear can preselect the rig
            // bound to it.
            if (queuedGearChangeDevice?.ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod)
            {
                var deviceId = queuedGearChangeDevice.MacAddress;
                var gearReference = await SelectNewGear(deviceId, (long?)queuedGearChangeWaypoint.Id);
                // A chosen selection is attached to the waypoint, which is saved again; a
                // cancelled selection leaves the waypoint as first saved. Unlike the immediate
                // path in BullseyeHeld, no badge call is made here.
                if (gearReference != null)
                {
                    queuedGearChangeWaypoint.GearSnapshot = gearReference;
                    WaypointDataService.SaveWaypoint(queuedGearChangeWaypoint);
                }
            }
            else
            {
                var gearReference = await SelectNewGear();
                if (gearReference != null)
                {
                    queuedGearChangeWaypoint.GearSnapshot = gearReference;
                    WaypointDataService.SaveWaypoint(queuedGearChangeWaypoint);
                }
            }
        }

        /// <summary>
        /// Ignores catches while the end-trip confirmation is open or a catch screen is visible.
        /// The static FishCaughtLock makes concurrent catches wait their turn. In the foreground,
        /// the toolkit and waypoint-type screens are closed first and the catch screen opens for a
        /// new catch; otherwise the catch is queued, replacing any earlier queued one.
        /// </summary>
        private async void HandleMessage_FishCaught(FishCaughtMessage message)
        {
            if (_tripEndQuestionInvoked || CatchFishViewIsVisible)
                return;

            await FishCaughtLock.WaitAsync();

            try
            {
                var catchData = new CatchFishViewModel.Params
                {
                    Catch = message.Catch,
                    IsNewCatch = true
                };

                if (await ScreenOnAndAppForegrounded())
                {
                    if (_toolkitViewModel is not null)
                    {
                        await _toolkitViewModel.CloseCommand.ExecuteAsync();
                    }

                    if (_addWaypointViewModel is not null)
                    {
                        await _addWaypointViewModel.CloseCommand.ExecuteAsync();
                    }
                    await ShowViewModelAsync<CatchFishViewModel, CatchFishViewModel.Params>(catchData);
                }
                else
                {
                    await _catchLock.WaitAsync();
                    _queuedCatch = catchData;
                    _queuedCatchTimestamp = DateTime.Now;
                    _catchLock.Release();
                }
            }
            finally
            {
                FishCaughtLock.Release();
            }
        }

        /// <summary>
        /// Handles a waypoint saved by holding a device's bullseye during a trip, and does nothing
        /// when no trip is running or the save failed. In the foreground the gear selector opens at
        /// once, preset from the bound rig when the device is a VirtualRod, and a chosen selection
        /// is written onto the waypoint, saved and reported to badges. In the background the device
        /// and waypoint are queued for ShowGearChangeIfQueued, replacing any earlier entry.
        /// </summary>
        private async void BullseyeHeld(object sender, BullseyeWaypointMarkedEventArgs e)
        {
            if (TripRunning && e.WaypointSaveResult.Success)
            {
                var waypoint = e.WaypointSaveResult.Payload;
                
                if (await ScreenOnAndAppForegrounded())
                {
                    if (e.Device.ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod)
                    {
                        var deviceId = e.Device.MacAddress;
                        var gearReference = await SelectNewGear(deviceId, (long?)waypoint.Id);
                        if (gearReference != null)
                        {
                            waypoint.GearSnapshot = gearReference;
                            WaypointDataService.SaveWaypoint(waypoint);
                            _badgesService.GearChangeSaved(waypoint.GearSnapshot);
                        }
                    }
                    else
                    {
                        var gearReference = await SelectNewGear();
                        if (gearReference != null)
                        {
                            waypoint.GearSnapshot = gearReference;
                            WaypointDataService.SaveWaypoint(waypoint);
                            _badgesService.GearChangeSaved(waypoint.GearSnapshot);
                        }
                    }
                }
                else
                {
                    using (await _gearChangeLock.LockAsync())
                    {
                        _queuedGearChangeDevice = e.Device;
                        _queuedGearChangeWaypoint = waypoint;
                        _queuedGearChangeTimeStamp = DateTime.Now;
                    }
                }
            }   
        }

        /// <summary>
        /// The foreground state is read on the UI thread, and only when the screen is on; both must
        /// be true.
        /// </summary>
        private async Task<bool> ScreenOnAndAppForegrounded()
        {
            var isOn = _deviceSpecific.ScreenIsOn;
            if (isOn)
                isOn = await RunOnUIThread(() => _deviceSpecific.IsInForeground);
            return isOn;
        }
        
        /// <summary>
        /// Backed by a static field that starts true, so the choice is shared across instances.
        /// RefreshHistoricalWaypoints reads it to decide whether to draw or clear the historical
        /// layer.
        /// </summary>
        public bool ShowHistoricalWaypoints
        {
            get => _showHistoricalWaypoints;
            set => SetProperty(ref _showHistoricalWaypoints, value);
        }

        /// <summary>
        /// Keys for the map settings stored through LocalDataService. Each is the prefix plus the
        /// constant's name, so EnabledBaseMap becomes FishMap.EnabledBaseMap.
        /// </summary>
        private struct SettingsKeys
        {
            private const string Prefix = "FishMap.";
            public const string EnabledWaypointTypes = Prefix + nameof(EnabledWaypointTypes);
            public const string EnabledMapLayers = Prefix + nameof(EnabledMapLayers);
            public const string EnabledBaseMap = Prefix + nameof(EnabledBaseMap);
            public const string EnabledPacks = Prefix + nameof(EnabledPacks);
        }

        /// <summary>
        /// Glyphs that UpdateTripStatusProperties puts on the start/stop button: Stop while a trip
        /// runs, Play otherwise.
        /// </summary>
        public struct Icons
        {
            public const string Play = "\uf04b";
            public const string Stop = "\uf04d";
        }
        
        private bool _showLiveStatus;

        public bool ShowLiveStatus
        {
            get => _showLiveStatus;
            set => SetProperty(ref _showLiveStatus, value);
        }

        private bool _tripIsLive;

        public bool TripIsLive
        {
            get => _tripIsLive;
            set => SetProperty(ref _tripIsLive, value);
        }

        /// <summary>
        /// Like the other command properties here, this builds a new command object on every read.
        /// </summary>
        public IMvxAsyncCommand LiveStatusTappedCommand =>
            new MvxAsyncCommand(HandleLiveStatusTapped);

        #endregion

        /// <summary>
        /// Runs its teardown once, and later calls return at once. It unsubscribes the ViewCreated
        /// listeners and the catch listener, and detaches the bullseye and navigation handlers so
        /// those services stop calling into this instance.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if(_viewDestroyed)
                return;

            _viewDestroyed = true;
            
            base.ViewDestroy(viewFinishing);
            
            _messageListenerLocation?.Unsubscribe();
            _messageListenerTripStarted?.Unsubscribe();
            _messageListenerFishCaught?.Unsubscribe();
            _messageListenerDeviceStatusMessage?.Unsubscribe();
            _messageListenerWaypointSavedMessage?.Unsubscribe();
            _messageListenerWaypointDeletedMessage?.Unsubscribe();
            _listenerNewTripPathSegment?.Unsubscribe();
            _listenerTripEnded?.Unsubscribe();
            _listenerAppState?.Unsubscribe();

            _devicesService.BullseyeHeld -= BullseyeHeld;
            NavigationService.DidClose -= NavigationServiceOnAfterClose;
            NavigationService.DidNavigate -= NavigationServiceOnAfterNavigate;
        }

        private class StopTripException : Exception
        {
            public StopTripException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }

        /// <summary>
        /// Opens the map-layers screen with the current style and layers; a null result changes
        /// nothing. If the new style and layers need a different SDK, MapInit is cleared and the
        /// map reloads on that SDK, and the historical and pack selectors are skipped. Otherwise
        /// the result may ask for one of those selectors. Settings are then saved and style and
        /// layers applied.
        /// </summary>
        private async Task OnMapStyleCommand()
        {
            var bundle = new MapLayersBundle(_mapStyle, _enabledMapLayers);
            var navResult = await ShowViewModelForResult<MapLayersViewModel, MapLayersBundle, MapLayersNavigationResult>(
                bundle);
            if (navResult != null)
            {
                _enabledMapLayers = navResult.EnabledMapLayers;
                _mapStyle = navResult.SelectedMapStyle;

                var canUseGoogle = CanUseGoogle();
                var newSdk = canUseGoogle ? MapSdk.Google : MapSdk.Esri;
                
                if (newSdk != EnabledSdk)
                {
                    MapInit = null;
                    MapService.EnabledSdk = newSdk;
                    EnabledSdk = newSdk;
                    await LoadMap();
                }
                else
                {
                    if (navResult.ViewHistoricalwaypoints)
                    {
                        var result =
                            await ShowViewModelForResult<HistoricWaypointSelectorViewModel, List<WaypointType>,
                                HistoricWaypointSelectorNavigationResult>(CurrentShownHistoricalWaypoints ??= new List<WaypointType>());
                        // Cancelling the selector, or selecting no types, turns the historical
                        // layer off.
                        ShowHistoricalWaypoints = result?.SelectedWaypointTypes?.Any() ?? false;
                        // A cancelled selector restores the defaults.
                        CurrentShownHistoricalWaypoints = result?.SelectedWaypointTypes?.ToList() ?? _defaultHistoricalWaypoints;
                        RefreshHistoricalWaypoints();
                    }
                    else if (navResult.ViewPacks)
                    {
                        var result =
                            await ShowViewModelForResult<PackSelectorViewModel, List<Pack>,
                                PackSelectorNavigationResult>(CurrentShownPacks);

                        // A cancelled pack selector clears every shown pack. Historical waypoints
                        // are refreshed after packs because they exclude waypoints that are now
                        // drawn as pack waypoints.
                        CurrentShownPacks = result?.SelectedPacks ?? new List<Pack>();
                        RefreshPackWaypoints();
                        RefreshHistoricalWaypoints();

                        // With packs shown, the camera is fitted to their waypoints, which also
                        // stops following the user.
                        if (CurrentShownPacks.Any())
                        {
                            await SetViewpointToPackWaypoints();
                        }
                    }
                }

                // Saved whenever the map-layers screen returns a result, so the current selections
                // are stored even if nothing changed.
                SaveMapSettings(_mapStyle, _enabledMapLayers, CurrentShownHistoricalWaypoints, CurrentShownPacks);
                
                await SetMapBaseAndLayers();
            }
        }

        /// <summary>
        /// Same test as Initialize: Google only when it supports both the base map and every
        /// enabled layer.
        /// </summary>
        private bool CanUseGoogle()
        {
            return Services.Mapping.MapService.SupportsBaseMap(MapSdk.Google, _mapStyle) &&
                   Services.Mapping.MapService.SupportsMapLayers(MapSdk.Google, _enabledMapLayers);
        }

        /// <summary>
        /// Falls back to the default base map when the chosen one is premium and premium is not
        /// enabled. The static _mapStyle is overwritten, so the next save stores the fallback.
        /// Every MapLayer value is then visited, so layers that are not enabled, or are premium
        /// without entitlement, are switched off explicitly. For example, a premium layer still in
        /// the list after a subscription lapses is toggled off.
        /// </summary>
        private async Task SetMapBaseAndLayers()
        {
            if (_mapStyle.GetPremiumData().IsPremium && !_enablePremium)
            {
                _mapStyle = _defaultMapStyle;
               
            }
            
            await MapService.SetMapStyle(_mapStyle);

            foreach (MapLayer layer in Enum.GetValues(typeof(MapLayer)))
            {
                var enable = _enabledMapLayers.Contains(layer) && (!layer.GetPremiumData().IsPremium || _enablePremium);
                var layerInfo = layer.GetEsriLayerInfo();
                var shouldIgnore = layer.GetEsriIgnore();
                if (layerInfo == null || shouldIgnore)
                    continue;

                // One MapLayer can map to several Esri layer ids, and each is toggled with the
                // same flag; layers with no Esri info or marked ignore were skipped above.
                foreach (var layerId in layerInfo)
                {
                    await MapService.ToggleMapLayer(layerId, enable);
                }
            }
        }

        /// <summary>
        /// Static, so these selections carry over between instances; Initialize reloads them from
        /// settings and SaveMapSettings writes them back.
        /// </summary>
        private static List<MapLayer> _enabledMapLayers;

        private static List<Pack> CurrentShownPacks;

        private static List<WaypointType> CurrentShownHistoricalWaypoints;

        /// <summary>
        /// Draws the waypoints of every shown pack, or clears the pack layer when no pack is shown.
        /// _packWaypoints is rebuilt here before RefreshHistoricalWaypoints filters against it.
        /// </summary>
        private void RefreshPackWaypoints()
        {
            if (CurrentShownPacks?.Any() == true)
            {
                var packWaypointsRequest =
                    WaypointDataService.GetWaypointsForPacks(CurrentShownPacks.Select(p => p.Id));
                if (packWaypointsRequest.Success)
                {
                    // Waypoint ids must be non-null and unique: Id.Value throws on null, and
                    // ToDictionary throws on a duplicate key.
                    _packWaypoints = packWaypointsRequest.Payload.ToDictionary(w => w.Id.Value);
                    RunOnUIThread(() => MapService.DrawPackWaypoints(_packWaypoints.Values))
                        .Ignore();
                }
            }
            else
            {
                _packWaypoints.Clear();
                RunOnUIThread(() => MapService.ClearPackWaypoints()).Ignore();
            }
        }

        /// <summary>
        /// Draws the waypoints returned for the current trip id and chosen types, minus pinned
        /// ones, which the pinned layer already draws, and minus any on the pack layer; when the
        /// layer is off it is cleared. For example, if waypoints 1, 2 and 3 come back, with 2
        /// pinned and 3 in a shown pack, only 1 is drawn here.
        /// </summary>
        private void RefreshHistoricalWaypoints()
        {
            if (ShowHistoricalWaypoints)
            {
                if (CurrentShownHistoricalWaypoints is null)
                {
                    CurrentShownHistoricalWaypoints = _defaultHistoricalWaypoints;
                }

                var waypointsRequest = WaypointDataService.GetFilteredWaypoints(TripService.TripId, CurrentShownHistoricalWaypoints);

                if (waypointsRequest.Success)
                {
                    _historicalWaypoints = new List<IWaypointForDrawing>(waypointsRequest.Payload.Where(w => !w.Pinned));
                    if(_packWaypoints.Any())
                    {
                        // Ensure we don't draw a pack waypoint on two layers
                        _historicalWaypoints = _historicalWaypoints.Where(w => !_packWaypoints.ContainsKey(w.Id.Value)).ToList();
                    }
                    
                    RunOnUIThread(() => MapService.DrawHistoricalWaypoints(_historicalWaypoints));
                }
            }
            else
            {
                _historicalWaypoints.Clear();
                RunOnUIThread(() => MapService.ClearHistoricalWaypoints());
            }
        }

        /// <summary>
        /// Forces a permission request when needed, then turns camera following back on and
        /// recentres with the zoom reset. CenterCameraOnMyLocation does nothing while no observed
        /// position exists.
        /// </summary>
        public IMvxAsyncCommand CenterMapCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    var permission = await RequestLocationPermission(true);
                    _syncCameraToCurrentPosition = true;
                    CenterCameraOnMyLocation(true);
                });
            }
        }

        public IMvxAsyncCommand MapStyleCommand
        {
            get { return new MvxAsyncCommand(OnMapStyleCommand); }
        }

        public IMvxAsyncCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand
        {
            get { return new MvxAsyncCommand<WaypointDetailsCommandParameter>(ShowWaypointDetails); }
        }

        public IMvxAsyncCommand<USGSGageLayerItem> USGSGageSelectedCommand
        {
            get
            {
                return new MvxAsyncCommand<USGSGageLayerItem>(ShowViewModelAsync<USGSGageDetailViewModel,
                    USGSGageLayerItem>);
            }
        }

        public IMvxAsyncCommand<SevenDayStreamflowLayerItem> SevenDayStreamflowItemSelectedCommand
        {
            get
            {
                return new MvxAsyncCommand<SevenDayStreamflowLayerItem>(ShowViewModelAsync<SevenDayStreamflowDetailsVieweModel, SevenDayStreamflowLayerItem>);
            }
        }
        
        /// <summary>
        /// A null item or a blank URL makes OpenTideStationData show a "Tide data unavailable"
        /// toast instead of opening a page.
        /// </summary>
        public IMvxCommand<EastCoastTideStationLayerItem> EastCoastTideDataItemSelectedCommand
        {
            get
            {
                return new MvxCommand<EastCoastTideStationLayerItem>((item) => OpenTideStationData(item?.Url));
            }
        }
        
        /// <summary>
        /// Opens the catch screen with empty parameters, whereas the device path passes a new
        /// catch.
        /// </summary>
        public IMvxAsyncCommand ShowCatchFishCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    await ShowViewModelAsync<CatchFishViewModel, CatchFishViewModel.Params>(
                        new CatchFishViewModel.Params());
                });
            }
        }

        /// <summary>
        /// Uses PositionObserved, which is the fallback location until a fix arrives.
        /// </summary>
        public IMvxAsyncCommand DropWaypointAtCurrentLocationCommand 
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    await DropWaypointAtCoordinates(PositionObserved.Coordinates);
                });
            }
        }

        public IMvxAsyncCommand<MvxCoordinates> DropWaypointCommand
        {
            get { return new MvxAsyncCommand<MvxCoordinates>(DropWaypointAtCoordinates); }
        }

        public IMvxAsyncCommand CameraButtonTapCommand
        {
            get { return new MvxAsyncCommand(RecordPhotoWaypoint); }
        }

        /// <summary>
        /// Takes a camera photo and marks it as a photo waypoint from the mobile app; it stops with
        /// a message if camera permission is not granted, and quietly if no photo comes back.
        /// </summary>
        private async Task RecordPhotoWaypoint()
        {
            // The position is captured before the permission prompt and the camera, so the
            // waypoint is placed where the button was tapped.
            var photoPosition = PositionObserved;

            var hasCameraAccess = await PermissionsHelper.CheckOrRequest(Permission.Camera);

            if (hasCameraAccess != PermissionStatus.Granted)
            {
                InvokeShowMessage(ErrorTitle,
                    "Camera access permission is required to use this feature");
                return;
            }

            var photoBytes = await SelectPhoto(PhotoSource.Camera);

            if (photoBytes == null)
                return;

            // Without a position, the photo waypoint is marked without coordinates.
            if (photoPosition == null)
            {
                TripService.MarkWaypoint(WaypointType.Photo, photoBytes, source: JalvoTro.Shared.WaypointSource.Mobile);
            }
            else
            {
                TripService.MarkWaypoint((decimal)photoPosition.Coordinates.Latitude,
                    (decimal)photoPosition.Coordinates.Longitude, WaypointType.Photo,
                    photoBytes: photoBytes, source: JalvoTro.Shared.WaypointSource.Mobile);
            }
        }

        /// <summary>
        /// A start-trip destination runs the start/stop command; the water toolkit without a
        /// current gage goes through gage selection first; any other destination is navigated to
        /// directly. Closing the toolkit without a result does nothing.
        /// </summary>
        public IMvxAsyncCommand ShowToolkitCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    var toolkitResult =
                        await ShowViewModelForResult<ToolkitViewModel, ToolkitResult>();

                    if (toolkitResult != null)
                    {
                        if (toolkitResult.ResultingNavigationDestination == typeof(StartTripViewModel))
                        {
                            StartStopTripCommand.Execute();
                        }
                        else if (toolkitResult.ResultingNavigationDestination == typeof(WaterToolkitViewModel)
                                 && string.IsNullOrWhiteSpace(_usgsGageService.CurrentGageNumber))
                        {
                            await SelectWaterGage();
                        }
                        else
                        {
                            await NavigationService.Navigate(toolkitResult.ResultingNavigationDestination);
                        }
                    }
                });
            }
        }

        private void OpenTideStationData(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                InvokeToast("Tide data unavailable", null, "FontAwesome5BrandsRegular", "#f7b73a");
            }
            else
                InvokeWebUrl(url);
        }

        /// <summary>
        /// Requires location permission without forcing a repeat prompt; the water toolkit opens
        /// only after a gage has been chosen.
        /// </summary>
        private async Task SelectWaterGage()
        {
            var hasLocationPermission = await RequestLocationPermission();

            if (hasLocationPermission != PermissionStatus.Granted)
            {
                InvokeShowMessage("Location Unknown", "Anglr needs access to your location to find weather in your area.");
                return;
            }

            var result = await ShowViewModelForResult<NearestWaterSelectionViewModel, WaterGageData>();

            if (result != null)
            {
                await ShowViewModelAsync<WaterToolkitViewModel>();
            }
        }

        private const double _fallbackLatitude = 37.0902; //US
        private const double _fallbackLongitude = -95.7129; //US

        public IMvxInteraction<GenerateTripSnapshot> InteractionGenerateTripSnapshot => _interactionGenerateTripSnapshot;

        /// <summary>
        /// Raised through InteractionGenerateTripSnapshot by PerformStopTrip with the padded trip
        /// bounds. The handler is expected to call TripSnapshotJpegDataCallback with the image
        /// bytes, and PerformStopTrip waits up to ten seconds for that call.
        /// </summary>
        public class GenerateTripSnapshot
        {
            public double MinLon { get; set; }

            public double MaxLon { get; set; }

            public double MinLat { get; set; }

            public double MaxLat { get; set; }

            public Action<byte[]> TripSnapshotJpegDataCallback { get; set; }
        }

        public IMvxInteraction<SetViewpointAction> InteractionSetViewpoint => _interactionSetViewpoint;

        public IMapService MapService { get; set; }

        /// <summary>
        /// Raised by SetViewpoint to ask the view to show the rectangle over Duration.
        /// </summary>
        public class SetViewpointAction
        {
            public Rect Rect { get; set; }

            public TimeSpan Duration { get; set; }
        }

        private MvxGeoLocation FallbackLocation;

        public IMvxCommand MapManipulatedCommand
        {
            get
            {
                return new MvxCommand(MapManipulated);
            }
        }

        /// <summary>
        /// The third argument allows concurrent executions, so the command itself does not block
        /// repeated taps; StartStopTrip relies on _tripEndQuestionInvoked to avoid a second
        /// end-trip prompt.
        /// </summary>
        public IMvxAsyncCommand StartStopTripCommand
        {
            get
            {
                return new MvxAsyncCommand(() => StartStopTrip(), null, true);
            }
        }

        /// <returns>True if the action resulted in a trip start, false if a trip stop or error</returns>
        private async Task<bool> StartStopTrip()
        {
            // While ending, the flag makes a second tap return at once, and also makes catch
            // handling and gear selection stand down while the confirmation is open. A
            // cancellation returns false without refreshing status; other errors are logged.
            if (TripRunning)
            {
                if (_tripEndQuestionInvoked)
                    return false;

                _tripEndQuestionInvoked = true;

                try
                {
                    
                    var confirmed = await ShowConfirmation("End Trip", "Are you sure you want to end the current trip?");
                    if (confirmed)
                    {
                        _messageListenerFishCaught?.Unsubscribe();
                        await PerformStopTrip();
                    }
                }
                catch (Exception e)
                {
                    if (e is OperationCanceledException)
                        return false;

                    LoggingService.LogException(e, "Stop trip failed");
                }
                finally
                {
                    _tripEndQuestionInvoked = false;
                }

                UpdateTripStatusProperties();

                return false;
            }
            else
            {
                // Permission is requested with force, so a previously declined prompt can be shown
                // again; without it, the user can jump to app settings. Location services must
                // also be on.
                var hasLocationAccess = await RequestLocationPermission(true);
                if (hasLocationAccess != PermissionStatus.Granted)
                {
                    var choice = await ShowPrompt(ErrorTitle,
                        "Location Access must be allowed in order to track a trip.", "Allow", "Cancel");
                    if (choice == "Allow")
                    {
                        Plugin.Permissions.CrossPermissions.Current.OpenAppSettings();
                    }

                    return false;
                }

                if (!IsLocationEnabled())
                {
                    InvokeShowMessage(ErrorTitle,
                        "Turn on Location Services to allow Anglr to access your location.");
                    return false;
                }

                var result = await ShowViewModelForResult<StartTripViewModel, StartTripResult>();
                var tripStarted = result?.Started ?? false;

                UpdateTripStatusProperties();

                // On Android the map command runs after the start-trip screen returns, whether or
                // not a trip started.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    ShowFishMapCommand.Execute();
                }

                // Only a started trip switches the listeners to device catches, as ViewAppeared
                // does during a trip.
                if (tripStarted)
                {
                    _listenerDeviceClickedOutsideTrip?.Unsubscribe();
                    _messageListenerFishCaught = CreateListenerAndSubscribe<FishCaughtMessage>(HandleMessage_FishCaught, _messageListenerFishCaught);
                }

                return tripStarted;
            }
        }

        /// <summary>
        /// Lets the user pick a type for a waypoint at the given coordinates and records it through
        /// TripService with the mobile source.
        /// </summary>
        private async Task DropWaypointAtCoordinates(MvxCoordinates coordinates)
        {
            decimal latitude;
            decimal longitude;
            // The double-to-decimal casts throw for NaN, infinity or out-of-range values, and null
            // coordinates throw too; any such failure drops the request silently.
            try
            {
                latitude = (decimal) coordinates.Latitude;
                longitude = (decimal) coordinates.Longitude;
            }
            catch 
            {
                return;
            }

            // A latitude beyond the map service's limit in either hemisphere is rejected before
            // any screen is shown.
            if (Math.Abs(latitude) > MapService.MaxLatitude)
                return;
            
            var bundle = new WaypointTypeSelectionBundle("Add Waypoint", _uncreatableWaypoints);
            var result =
                await ShowViewModelForResult<WaypointTypeSelectionViewModel, WaypointTypeSelectionBundle,
                    WaypointTypeSelectionNavigationResult>(bundle);

            if (result == null)
                return;

            // Catch records a catch with the current gear. GearChange asks for new gear first and
            // marks nothing if the selection is cancelled. Every other type marks a plain waypoint
            // with the current gear. Failures of catches and plain waypoints are shown to the
            // user.
            if (result.WaypointType == WaypointType.Catch)
            {
                var catchResult = TripService.RecordCatch(latitude, longitude, result.Notes, null, null, null,
                    null, null, source: JalvoTro.Shared.WaypointSource.Mobile, gearSnapshot: await _currentGearService.GetCurrentGear());

                if (catchResult.Failure)
                {
                    InvokeShowMessage("Failed to record catch", catchResult.FailureMessage);
                }
            }
            else if (result.WaypointType == WaypointType.GearChange)
            {
                var gearReference = await SelectNewGear();
                if (gearReference != null)
                {
                    TripService.MarkWaypoint(latitude, longitude, result.WaypointType, result.Notes, source: JalvoTro.Shared.WaypointSource.Mobile, currentGear: gearReference);
                    _badgesService.GearChangeSaved(gearReference);
                }
            }
            else
            {

                var waypointResult =
                    TripService.MarkWaypoint(latitude, longitude, result.WaypointType, result.Notes, source: JalvoTro.Shared.WaypointSource.Mobile, currentGear: await _currentGearService.GetCurrentGear());

                if (waypointResult.Failure)
                {
                    InvokeShowMessage("Failed to mark waypoint", waypointResult.FailureMessage);
                }
            }
        }

        /// <summary>
        /// Opens the gear selector preset with the current or device-bound gear and returns the
        /// chosen items as a snapshot, or null when cancelled. During a trip it also updates the
        /// current gear. The static GearChangeLock keeps one selector open at a time.
        /// </summary>
        private async Task<GearSnapshot> SelectNewGear(string deviceId = null, long? forWaypointId = null) {
            // Returns null while the end-trip confirmation is open, so no gear screen competes
            // with it.
            if(_tripEndQuestionInvoked) return null; 
            
            await GearChangeLock.WaitAsync();
            
            try
            {
                if (_toolkitViewModel is not null)
                {
                    await _toolkitViewModel.CloseCommand.ExecuteAsync();
                }

                if (_addWaypointViewModel is not null)
                {
                    await _addWaypointViewModel.CloseCommand.ExecuteAsync();
                }

                // The selection starts from the current gear. For a VirtualRod with a bound rig,
                // the rig is replaced, and lure, bait and fly come from the last gear recorded for
                // that device, looked up with forWaypointId and the trip id, or 0 when there is
                // none. Each of the three becomes null when that record lacks that kind.
                var userRigId = _currentGearService.UserRigId;
                var userLureId = _currentGearService.UserLureId;
                var userBaitId = _currentGearService.UserBaitId;
                var userFlyId = _currentGearService.UserFlyId;

                if (deviceId is not null)
                {
                    var gearForVirtualRod = _userRigDataService.GetRigIdForVirtualRod(deviceId);
                    if (gearForVirtualRod.HasValue)
                    {
                        userRigId = gearForVirtualRod;
                        
                        // Grab lures from last rig used
                        var lastUsedGearForVirtualRodRequest = WaypointDataService.GetLastUserGearReferenceForConnectedDevice(TripService.TripId ?? default, deviceId,
                            forWaypointId);
                        
                        if (lastUsedGearForVirtualRodRequest.Success && lastUsedGearForVirtualRodRequest.Payload?.Any() == true)
                        {
                            var lastUsedGearForRig = lastUsedGearForVirtualRodRequest.Payload;
                            userLureId = lastUsedGearForRig.FirstOrDefault(g => g.Type == nameof(UserLure))?.Id;
                            userBaitId = lastUsedGearForRig.FirstOrDefault(g => g.Type == nameof(UserBait))?.Id;
                            userFlyId = lastUsedGearForRig.FirstOrDefault(g => g.Type == nameof(UserFly))?.Id;
                        }
                    }
                }
                
                var bundle = new SelectGearNavigationBundle(userRigId, userLureId, userBaitId, userFlyId);
                var result =
                    await ShowViewModelForResult<SelectGearViewModel, SelectGearNavigationBundle, SelectGearResult>(
                        bundle);
                // A cancelled selector returns null and leaves the current gear untouched.
                if (result != null)
                {
                    // The Type strings are member names, so entries read UserRig, UserLure,
                    // UserBait or UserFly, the same names the VirtualRod lookup above matches
                    // against.
                    List<UserGearReference> gearReferences = new ();

                    if (result.UserRig != null)
                    {
                        gearReferences.Add(new UserGearReference
                        {
                            Id = result.UserRig.Id.Value,
                            Type = nameof(result.UserRig)
                        });

                        // Current gear changes only while a trip is running; outside a trip the
                        // snapshot is returned and the current gear is left alone. A result with
                        // no rig clears the rod combo.
                        if (TripRunning)
                        {
                            _currentGearService.SelectRig(result.UserRig.Id.Value,
                                result.UserRig.GetDisplayName(false));
                        }
                    }
                    else
                    {
                        if (TripRunning)
                            _currentGearService.ClearRodCombo();
                    }

                    // Lure, bait and fly exclude one another: only the first non-null in that
                    // order is recorded and selected, and with none of them the tackle is cleared.
                    // A result holding both a lure and a bait records only the lure.
                    if (result.UserLure != null)
                    {
                        gearReferences.Add(new UserGearReference
                        {
                            Id = result.UserLure.Id.Value,
                            Type = nameof(result.UserLure)
                        });
                        if (TripRunning)
                        {
                            _currentGearService.SelectLure(result.UserLure.Id.Value,
                                result.UserLure.GetDisplayName(false));
                        }
                    }
                    else if (result.UserBait != null)
                    {
                        gearReferences.Add(new UserGearReference
                        {
                            Id = result.UserBait.Id.Value,
                            Type = nameof(result.UserBait)
                        });
                        if (TripRunning)
                        {
                            _currentGearService.SelectBait(result.UserBait.Id.Value,
                                result.UserBait.GetDisplayName(false));
                        }
                    }
                    else if (result.UserFly != null)
                    {
                        gearReferences.Add(new UserGearReference
                        {
                            Id = result.UserFly.Id.Value,
                            Type = nameof(result.UserFly)
                        });
                        if (TripRunning)
                        {
                            _currentGearService.SelectFly(result.UserFly.Id.Value,
                                result.UserFly.GetDisplayName(false));
                        }
                    }
                    else
                    {
                        if (TripRunning)
                            _currentGearService.ClearTackle();
                    }
                    
                    return new GearSnapshot
                    {
                        AllGear = gearReferences
                    };
                }

                return null;
            }
            finally
            {
                GearChangeLock.Release();
            }
        }

        /// <summary>
        /// Moves the camera to the tapped waypoint and opens its details screen, showing a message
        /// if the waypoint cannot be loaded.
        /// </summary>
        private async Task ShowWaypointDetails(WaypointDetailsCommandParameter parameter)
        {
            //this is when moving your finger, we want to stop syncing camera to that location
            _syncCameraToCurrentPosition = false;

            var moveArgs = new MoveCameraArgs(parameter.Geolocation, true);
            MoveCamera?.Invoke(this, moveArgs);

            // Trip start, end, pause and resume markers only move the camera; they have no details
            // screen.
            switch (parameter.WaypointType)
            {
                case WaypointType.StartTrip:
                case WaypointType.EndTrip:
                case WaypointType.PauseTrip:
                case WaypointType.ResumeTrip:
                    return;
            }

            var waypointId = parameter.WaypointId;
            var waypoint = WaypointDataService.GetWaypoint(waypointId);
            if (waypoint.Success)
            {
                var navigationAdapter = new WaypointDetailsNavigationAdapter();
                var waypointDetailsResult = await navigationAdapter.Navigate(waypoint.Payload);
                
                // Editing the type reopens the details afterwards through EditWaypointType, so
                // details and type editing can alternate until the user leaves without asking to
                // edit.
                if (waypointDetailsResult != null && waypointDetailsResult.EditTypeRequested)
                {
                    await EditWaypointType(parameter);
                }
            }
            else
            {
                InvokeShowMessage("Failed to load waypoint", waypoint.FailureMessage);
            }
        }
        
        /// <summary>
        /// Lets the user pick a new type for a waypoint, saves the change, and then reopens the
        /// details screen.
        /// </summary>
        private async Task EditWaypointType(WaypointDetailsCommandParameter parameter)
        {
            var waypointId = parameter.WaypointId;

            var typeBundle = new WaypointTypeSelectionBundle("Edit Waypoint Type", _uncreatableWaypoints);

            var waypointTypeSelectResult =
                await ShowViewModelForResult<WaypointTypeSelectionViewModel, WaypointTypeSelectionBundle,
                    WaypointTypeSelectionNavigationResult>(typeBundle);

            var waypointType = parameter.WaypointType;
            
            if (waypointTypeSelectResult != null)
            {
                var waypointDataRequest = WaypointDataService.GetWaypoint(waypointId);
                if (waypointDataRequest.Success)
                {
                    var waypoint = waypointDataRequest.Payload;
                    if (waypointTypeSelectResult.WaypointType != waypoint.WaypointType)
                    {
                        waypoint.WaypointType = waypointTypeSelectResult.WaypointType;
                        waypointType = waypoint.WaypointType;
                        // Changing to Catch saves an empty catch linked to the waypoint, passing
                        // the retyped waypoint along, and a failure is only logged. Any other new
                        // type saves just the waypoint. Picking the same type saves nothing.
                        if (waypointType == WaypointType.Catch)
                        {
                            var catchData = new Catch { WaypointId = waypointId };
                            var saveCatchResult = CatchDataService.SaveCatch(catchData, waypoint);
                            if (saveCatchResult.Failure)
                            {
                                LoggingService.LogServiceResult(saveCatchResult,
                                    "Failed to save catch & waypoint when changing waypoint type: " +
                                    saveCatchResult.FailureMessage);
                            }
                        }
                        else
                        {
                            WaypointDataService.SaveWaypoint(waypoint);
                        }
                    }
                }
            }

            // The details reopen with the new type, or with the original one when the selector was
            // cancelled, the type did not change or the reload failed.
            var bundle = new WaypointDetailsCommandParameter(waypointId, waypointType, parameter.Geolocation);
            await ShowWaypointDetails(bundle);
        }

        /// <summary>
        /// False when the geolocator plugin is not supported on the device; otherwise reports the
        /// device's location setting.
        /// </summary>
        public bool IsLocationEnabled()
        {
            if (!CrossGeolocator.IsSupported)
                return false;

            return CrossGeolocator.Current.IsGeolocationEnabled;
        }

        /// <summary>
        /// Does nothing when the service reports no rectangle. Otherwise camera following is turned
        /// off, so position updates no longer recentre the map, and the view is asked to move to
        /// the rectangle over 250 ms.
        /// </summary>
        private async Task SetViewpointToPackWaypoints()
        {
            var envelope = await MapService.GetRectForPackWaypoints();

            if (envelope == null)
                return;

            _syncCameraToCurrentPosition = false;

            SetViewpoint(
                envelope,
                TimeSpan.FromMilliseconds(250));
        }

        private void SetViewpoint(Rect rect, TimeSpan duration)
        {
            if (rect == null)
                return;

            _interactionSetViewpoint?.Raise(
                new SetViewpointAction
                {
                    Rect = rect,
                    Duration = duration
                });
        }

        /// <summary>
        /// Stops the trip: builds a padded bounding box of the trip path and requests a snapshot of
        /// it, stores the image if one arrives, stops the trip, resets gear and status, and opens
        /// the ended trip's logbook. Progress is shown and user interaction is blocked for the
        /// duration.
        /// </summary>
        private async Task PerformStopTrip()
        {
            StopTrip?.Invoke(this, true);

            // Cancelling ends any pending go-live wait in HandleLiveStatusTapped; camera following
            // is paused so position updates do not move the map during the snapshot.
            _delayedGoLiveCts?.Cancel();
            _syncCameraToCurrentPosition = false;

            InvokePreventUserInteraction(true);
            InvokeShowProgress();

            // The historical setting is saved and turned off for the snapshot, then restored
            // before the final LoadWaypoints.
            var preScreenshotHistoricalWaypointSetting = ShowHistoricalWaypoints;
            ShowHistoricalWaypoints = false;

            // With no path points, the box collapses onto BestLocation and the padding below
            // widens it.
            var path = TripPath;
            var minLat = path.Any() ? path.Min(p => p.Latitude) : (decimal)BestLocation.Coordinates.Latitude;
            var maxLat = path.Any() ? path.Max(p => p.Latitude) : (decimal)BestLocation.Coordinates.Latitude;
            var centerLat = ((maxLat - minLat) / 2m) + minLat;
            var minLon = path.Any() ? path.Min(p => p.Longitude) : (decimal)BestLocation.Coordinates.Longitude;
            var maxLon = path.Any() ? path.Max(p => p.Longitude) : (decimal)BestLocation.Coordinates.Longitude;
            var centerLon = ((maxLon - minLon) / 2m) + minLon;
            // Each axis is padded to at least 2 × 0.0035 = 0.007 degrees around the original
            // centre. A trip at the single point (40.0, -75.0) gets latitudes 39.9965 to 40.0035
            // and longitudes -75.0035 to -74.9965. This also guarantees the width is non-zero
            // before it is divided by below.
            var minWidth = 0.0035m;

            var height = Math.Abs(maxLat - minLat);
            var width = Math.Abs(maxLon - minLon);

            if (height < 2.0m * minWidth)
            {
                minLat = centerLat - minWidth;
                maxLat = centerLat + minWidth;
            }

            if (width < 2.0m * minWidth)
            {
                minLon = centerLon - minWidth;
                maxLon = centerLon + minWidth;
            }

            height = Math.Abs(maxLat - minLat);
            width = Math.Abs(maxLon - minLon);

            // Distances in miles only decide which axis to widen; the degree extents are what get
            // padded.
            var heightMiles =
                MappingUtilities.Distance(minLat, minLon, maxLat, minLon, MappingUtilities.DistanceUnits.Miles);
            var widthMiles =
                MappingUtilities.Distance(minLat, minLon, minLat, maxLon, MappingUtilities.DistanceUnits.Miles);

            // For the single-point box above, both extents are 0.007, so ratio = 1. The taller
            // case moves each latitude edge by 0.7 × 0.007 = 0.0049, and the wider case moves each
            // longitude edge by 0.2 × 0.007 = 0.0014.
            if (heightMiles > widthMiles)
            {
                var ratio = height / width;
                maxLat += ratio * .7m * height;
                minLat -= ratio * .7m * height;
            }
            else
            {
                minLon -= 0.2m * width;
                maxLon += 0.2m * width;
            }

            // TrySetResult lets a late or repeated callback run without throwing once the wait has
            // ended.
            var snapshotTcs = new TaskCompletionSource<byte[]>();
            byte[] tripPhotoBytes = null;

            var request = new GenerateTripSnapshot
            {
                MinLat = (double)minLat,
                MaxLat = (double)maxLat,
                MinLon = (double)minLon,
                MaxLon = (double)maxLon,
                TripSnapshotJpegDataCallback = (bytes) => snapshotTcs.TrySetResult(bytes)
            };
            _interactionGenerateTripSnapshot.Raise(request);

            // if it doesnt return jpg bytes in 10 seconds, cancel it
            try
            {
                // The 10000 is in milliseconds. On timeout the trip stops without a photo, and the
                // filename stays empty.
                var timeoutCts = new CancellationTokenSource(10000);
                tripPhotoBytes = await snapshotTcs.Task.WaitAsync(timeoutCts.Token);
            }
            catch (OperationCanceledException)
            {
                tripPhotoBytes = null;
            }

            // Captured before StopTrip so the ended trip's id is still at hand for the logbook.
            var endingTrip = TripService.Trip;

            var tripPhotoFilename = string.Empty;

            // A failure to store the photo is logged and the trip still stops, with an empty
            // filename.
            if (tripPhotoBytes != null)
            {
                try
                {
                    tripPhotoFilename = _mediaService.StorePhoto(tripPhotoBytes);
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e, "Failed to save trip snapshot");
                }
            }

            var result = TripService.StopTrip(tripPhotoFilename, stoppedFromWatch: false);
            // On failure the error is shown, the progress display and interaction block are
            // lifted, and the method returns before gear, status and camera are reset.
            if (result.Failure)
            {
                InvokeShowMessage("Error", result.FailureMessage);
                InvokeHideProgress();
                InvokePreventUserInteraction(false);
                return;
            }

            _currentGearService.ClearAllGear();
            
            UpdateTripStatusProperties();

            _syncCameraToCurrentPosition = true;
            CenterCameraOnMyLocation(true);
            InvokeHideProgress();
            InvokePreventUserInteraction(false);

            if (endingTrip.Id != null) // do after cuz thats what happens on ios when trip saved
            {
                MessagingCenter.Send((ViewModelBase) this, "TripEnded");
                await ShowViewModelAsync<LogbookViewModel, int>(endingTrip.Id.Value);
            }

            ShowHistoricalWaypoints = preScreenshotHistoricalWaypointSetting;
            LoadWaypoints();
        }
        
        /// <summary>
        /// Bound to manual map gestures. Camera following stays off until centring is requested
        /// again or a trip stops.
        /// </summary>
        private void MapManipulated()
        {
            _syncCameraToCurrentPosition = false;
        }

        /// <summary>
        /// Uses the raw observed field, not the property with its fallback, so nothing moves before
        /// a real fix; the MoveCamera handler does the actual move.
        /// </summary>
        private void CenterCameraOnMyLocation(bool resetZoom)
        {
            if (_positionObserved == null)
                return;
            var moveArgs = new MoveCameraArgs(PositionObserved, resetZoom);
            MoveCamera?.Invoke(this, moveArgs);
        }

        /// <summary>
        /// Reads the stored path from the data service on every access, and returns an empty array
        /// when no trip is running or the read fails.
        /// </summary>
        public PathPoint[] TripPath
        {
            get
            {
                // load the trip path
                if (TripService.TripRunning)
                {
                    var pathRequest = TripDataService.GetPathForTrip(TripService.TripId.GetValueOrDefault());

                    if (pathRequest.Success)
                        return pathRequest.Payload;
                }

                return new PathPoint[] { };
            }
        }

        private bool _syncCameraToCurrentPosition;
        private bool _tripEndQuestionInvoked;
        /// <summary>
        /// The line width passed to the map service for every trip path segment; it is not set
        /// anywhere in this class.
        /// </summary>
        public double PathWidth;

        /// <summary>
        /// Each setting is read on its own, and a missing or failed one leaves its field null so
        /// Initialize applies its default. Lists are comma-separated enum names, and names that
        /// fail to parse are skipped: "Catch,Photo,Bogus" gives Catch and Photo.
        /// </summary>
        private MapSettings LoadMapSettings()
        {
            BaseMap? baseMap = null;
            List<MapLayer> mapLayers = null;
            List<WaypointType> waypointTypes = null;
            Pack[] packs = null;
            
            var baseMapSetting = LocalDataService.GetSetting(SettingsKeys.EnabledBaseMap);
            if(baseMapSetting.Success)
                if (Enum.TryParse(baseMapSetting.Payload, out BaseMap mapStyle))
                {
                    baseMap = mapStyle;
                }

            var mapLayersSetting = LocalDataService.GetSetting(SettingsKeys.EnabledMapLayers);
            
            if (mapLayersSetting.Success && mapLayersSetting.Payload != null)
            {
                mapLayers = new List<MapLayer>();
                foreach (var i in mapLayersSetting.Payload.Split(','))
                {
                    if (Enum.TryParse(i, out MapLayer mapLayer))
                    {
                        mapLayers.Add(mapLayer);
                    }
                }
            }

            var waypointTypesSetting = LocalDataService.GetSetting(SettingsKeys.EnabledWaypointTypes);
            if (waypointTypesSetting.Success && waypointTypesSetting.Payload != null)
            {
                waypointTypes = new List<WaypointType>();
                foreach (var i in waypointTypesSetting.Payload.Split(','))
                {
                    if (Enum.TryParse(i, out WaypointType type))
                    {
                        waypointTypes.Add(type);
                    }
                }
            }

            var packsSetting = LocalDataService.GetSetting(SettingsKeys.EnabledPacks);
            if (packsSetting.Success && !string.IsNullOrWhiteSpace(packsSetting.Payload))
            {
                try
                {
                    // Packs are stored by Guid id. A malformed id is logged together with the raw
                    // setting, and it or a repository failure leaves packs null, so Initialize
                    // shows no packs.
                    var ids = packsSetting.Payload.Split(',').Select(i => Guid.Parse(i));
                    var result = _packRepository.Get(ids);
                    if (result.Success)
                    {
                        packs = result.Payload;
                    }
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e, "Failed to load enabled packs",
                        new Dictionary<string, string> {{"PackSetting", packsSetting.Payload}});
                }
            }

            return new MapSettings
            {
                BaseMap = baseMap,
                EnabledPacks = packs,
                MapLayers = mapLayers,
                WaypointTypes = waypointTypes
            };
        }

        /// <summary>
        /// Writes the form LoadMapSettings reads back: enum names and pack ids joined by commas, so
        /// Photo and Catch become "Photo,Catch". Every list must be non-null here.
        /// </summary>
        private void SaveMapSettings(BaseMap baseMap, List<MapLayer> mapLayers, List<WaypointType> waypointTypes, List<Pack> packs)
        {
            LocalDataService.SaveSetting(SettingsKeys.EnabledBaseMap, baseMap.ToString());
            LocalDataService.SaveSetting(SettingsKeys.EnabledMapLayers,
                string.Join(",", mapLayers.Select(l => l.ToString())));
            LocalDataService.SaveSetting(SettingsKeys.EnabledWaypointTypes,
                string.Join(",", waypointTypes.Select(t => t.ToString())));
            LocalDataService.SaveSetting(SettingsKeys.EnabledPacks, string.Join(",", packs.Select(p => p.Id)));
        }

        /// <summary>
        /// A null member means the setting was missing or could not be read.
        /// </summary>
        private class MapSettings
        {
            public BaseMap? BaseMap;
            public List<MapLayer> MapLayers;
            public List<WaypointType> WaypointTypes;
            public Pack[] EnabledPacks;
        }
        
        /// <summary>
        /// With no trip running, this optionally shows the go-live intro, starts a trip, waits for
        /// its server id and then offers sharing; with a trip running, it goes straight to the
        /// go-live screen and shares if that returns a link.
        /// </summary>
        private async Task HandleLiveStatusTapped()
        {
            if (!TripService.TripRunning)
            {
                // The intro is skipped only when the stored value is exactly "true".
                var dontShowIntroResult = LocalDataService.GetSetting("GoLive.DontShowGoLiveIntro");
                // Show intro and let user start the trip
                if (dontShowIntroResult.Failure || dontShowIntroResult.Payload != "true")
                {
                    var goLiveResult = await ShowViewModelForResult<GoLiveIntroViewModel, GoLiveResult>();
                    if (goLiveResult?.State != GoLiveResultState.StartAndGoLive) return;
                }

                var started = await StartStopTrip();
                if (!started) return;

                // A new source for each attempt, which PerformStopTrip cancels. After a short
                // pause the flow waits for the trip's server id, reopens the go-live screen with
                // the intro skipped, and shares only if it returned a share link.
                _delayedGoLiveCts = new CancellationTokenSource();
                
                try
                {
                    await Task.Delay(500);
                    await _syncTrips.WaitForServerId(TripService.TripId.Value, _delayedGoLiveCts.Token);
                    
                    var result =
                        await ShowViewModelForResult<GoLiveIntroViewModel, GoLiveParams, GoLiveResult>(new GoLiveParams{SkipIntro = true});
                    if (result?.State != GoLiveResultState.Share || string.IsNullOrWhiteSpace(result.ShareLink))
                        return;

                    await Task.Delay(500);
                    
                    await ShareLiveTrip(result.ShareLink);
                }
                catch (OperationCanceledException)
                {
                    //ok
                }
                catch (Exception e)
                {
                    // Other failures are wrapped in a GoLiveException and logged; a cancelled wait
                    // ends quietly in the catch above.
                    LoggingService.LogException(new GoLiveException("Failure in HandleLiveStatusTapped", e));
                }
            }
            else
            {
                var result = await ShowViewModelForResult<GoLiveIntroViewModel, GoLiveResult>();
                if (result?.State != GoLiveResultState.Share || string.IsNullOrWhiteSpace(result.ShareLink))
                    return;
                await Task.Delay(500);
            
                await ShareLiveTrip(result.ShareLink);
            }
            // Reached only when no early return fired, including after the not-running flow was
            // cancelled or failed.
            UpdateTripStatusProperties();
        }

        /// <summary>
        /// The friends callback parses the trip's permalink id only when it runs, so a trip must
        /// still be current and hold a valid Guid at that point.
        /// </summary>
        private Task ShareLiveTrip(string shareLink)
        {
            var title = GetUserDisplayName() + " is live on ANGLR";
            var message = GetUserDisplayName() + " just went live on ANGLR. Follow along here: " + shareLink;
            var shareParams = new ShareParams(title, message, shareLink, friends =>
            {
                LoggingService.LogEvent("SharedLiveTripToFriends");
                return ApiService.ShareToFriends(Guid.Parse(TripService.Trip.PermaLinkId),
                    SharedPageTypeEnum.Trip,
                    friends);
            });
            return ShowViewModelAsync<ShareViewModel, ShareParams>(shareParams);
        }

        /// <summary>
        /// Starts true and is static, so historical waypoints are shown by default and the choice
        /// is shared across instances.
        /// </summary>
        private static bool _showHistoricalWaypoints = true;

        /// <summary>
        /// Copies the trip state from TripService into the bindable properties and sets the button
        /// glyph and colour from it: Stop on the stop colour while a trip runs, Play on the start
        /// colour otherwise.
        /// </summary>
        private void UpdateTripStatusProperties()
        {
            TripRunning = TripService.TripRunning;
            TripIsLive = TripService.TripIsLive;
            
            StartStopButtonText = TripService.TripRunning ? Icons.Stop : Icons.Play;
            StartStopButtonColor =  TripService.TripRunning ?  OldPalette.StopTripBackground : OldPalette.StartTripBackground;
        }
    }
}
