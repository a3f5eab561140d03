/*
 * Shows one saved trip: Prepare loads it by id, and each time the view appears a background task
 * fills the weather charts, badge groups, statistic cells and gear tiles, while the base class
 * draws waypoints and the path on the map. Cached weather is drawn first. When the cache fails or
 * has gaps, a second task waits on _tripSyncedTcs and then fetches updated conditions by server
 * id. That task completes in Prepare for a trip that is already fully synced, or later from a
 * TripsFullySyncedMessage for this trip. Prepare must run before the loaders, because they
 * dereference Trip. The sync listener and WillClose handler it registers are removed in
 * ViewDestroy only when the view is finishing.
 */
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Common.ViewModels.Weather;
using PelraRio.Common.ViewModels.Gear.Details;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Social;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Trips
{
    public class TripDetailsViewModel : BaseEditTripViewModel, IMvxViewModel<int, TripDetailsNavigationResult>
    {
        /// <summary>
        /// Cancelled in ViewDestroy if it is still pending when the view finishes, so anything
        /// awaiting its task does not wait forever.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        /// <summary>
        /// Id of the trailing "Add Waypoint" photo tile. PhotoSelectedCommand compares against it
        /// to open the full-screen map with the add-waypoint prompt instead of waypoint details.
        /// </summary>
        private const int _addWaypointId = -1;
        /// <summary>
        /// Record ids given to the two button tiles in the gear list. GearItemSelectedCommand
        /// checks both before it switches on gear type, so the two values must differ from each
        /// other.
        /// </summary>
        private const int _addGearId = -1;
        private const int _addKayakId = -2;

        /// <summary>
        /// Raised around the full-screen map: "will present" just before navigating, and "did
        /// return" only when a non-null result comes back.
        /// </summary>
        private readonly MvxInteraction _willPresentFullScreenMapInteraction = new MvxInteraction();
        private readonly MvxInteraction _didReturnFromFullScreenMapInteraction = new MvxInteraction();

        public IMvxInteraction WillPresentFullScreenMapInteraction { get => _willPresentFullScreenMapInteraction; }
        public IMvxInteraction DidReturnFromFullScreenMapInteraction { get => _didReturnFromFullScreenMapInteraction; }

        private Trip _trip;
        /// <summary>
        /// Backed by _trip, which Prepare sets and PresentEditOptions replaces after an edit; it
        /// stays null if the lookup in Prepare fails.
        /// </summary>
        protected override Trip Trip => _trip;

        private readonly WeatherConditionsDataService _weatherConditionsDataService;
        private readonly UserLureDataService _userLureDataService;
        private readonly UserBaitDataService _userBaitDataService;
        private readonly UserFlyDataService _userFlyDataService;
        private readonly UserRigDataService _userRigDataService;
        private readonly UserVesselDataService _userVesselDataService;
        private readonly UserConnectedTechDataService _userConnectedTechDataService;
        private readonly IBadgesService _badgesService;
        private readonly IShareService _shareService;

        /// <summary>
        /// Deleting is refused for the trip whose id equals TripService.TripId.
        /// </summary>
        protected override bool CanDeleteTrip => Trip.Id != TripService.TripId;
        private int? UserGearId { get; set; }

        private const string _tripSharedEvent = "TripSharedFromDetails";
        private const string _tripShareFailedEvent = "TripShareFromDetailsFailed";

        private readonly ISpeciesDataService _speciesDataService;
        private readonly UserBadgeDataService _userBadgeDataService;
        private readonly CurrentGearService _currentGearService;

        /// <summary>
        /// Gates the updated-weather fetch in LoadWeather. TrySetResult is used at both completion
        /// sites, so completing it from Prepare and again from the sync message is harmless.
        /// </summary>
        private readonly TaskCompletionSource<object> _tripSyncedTcs;

        /// <summary>
        /// Subscribed in Prepare and unsubscribed in ViewDestroy; it routes TripsFullySyncedMessage
        /// to HandleTripsFullySynced.
        /// </summary>
        private readonly MessageListener<TripsFullySyncedMessage> _tripsFullySyncedListener;

        /// <summary>
        /// Serializes LoadGearForTrip. That method is reached from ViewAppearing, WaypointsDrawn,
        /// the WillClose handler, waypoint callbacks and the add-gear and add-kayak flows. Without
        /// the lock, two rebuilds could interleave and replace the list out of order.
        /// </summary>
        private AsyncLock _loadGearLock = new AsyncLock();

        /// <summary>
        /// Services come from the container; the weather charts start empty and in the loading
        /// state until the trip's conditions are set.
        /// </summary>
        public TripDetailsViewModel(
            PelraRio.Common.Services.Mapping.IMapService mapService,
            CurrentGearService currentGearService,
            ICatchDataService catchDataService,
            WaypointDataService waypointDataService,
            ISpeciesDataService speciesDataService,
            WeatherConditionsDataService weatherConditionsDataService,
            UserLureDataService userLureDataService,
            UserBaitDataService userBaitDataService,
            UserFlyDataService userFlyDataService,
            UserRigDataService userRigDataService,
            UserVesselDataService userVesselDataService,
            UserConnectedTechDataService userConnectedTechDataService,
            UserBadgeDataService userBadgeDataService,
            IBadgesService badgesService,
            IShareService shareService)
            : base(mapService, currentGearService, catchDataService, waypointDataService)
        {
            _currentGearService = currentGearService;
            _speciesDataService = speciesDataService;
            _weatherConditionsDataService = weatherConditionsDataService;
            _userLureDataService = userLureDataService;
            _userBaitDataService = userBaitDataService;
            _userFlyDataService = userFlyDataService;
            _userRigDataService = userRigDataService;
            _userVesselDataService = userVesselDataService;
            _userConnectedTechDataService = userConnectedTechDataService;
            _userBadgeDataService = userBadgeDataService;
            _badgesService = badgesService;
            _shareService = shareService;

            // One completion source per instance, so a fresh details screen always waits for its
            // own trip's sync signal.
            _tripSyncedTcs = new TaskCompletionSource<object>();
            _tripsFullySyncedListener = new MessageListener<TripsFullySyncedMessage>();

            // Each chart gets its display title here. SetWeatherData and SetWeatherChartsEmpty
            // later drive all seven charts together.
            AirTempViewModel = new AirTemperatureGraphViewModel("Air Temperature");
            AirPressureViewModel = new AirPressureGraphViewModel("Air Pressure");
            WindSpeedViewModel = new WindSpeedGraphViewModel("Wind Speed");
            WaterTempViewModel = new WaterTemperatureGraphViewModel("Water Temperature");
            WaterDepthViewModel = new WaterDepthViewModel("Water Depth");
            WaterGageHeightViewModel = new WaterGageHeightGraphViewModel("Gage Height");
            WaterFlowViewModel = new WaterFlowGraphViewModel("Water Flow");
        }

        private class AddGearToTripException : Exception
        {
            public AddGearToTripException(string message) : base(message)
            {

            }
        }

        public AirTemperatureGraphViewModel AirTempViewModel { get; private set; }
        public AirPressureGraphViewModel AirPressureViewModel { get; private set; }
        public WindSpeedGraphViewModel WindSpeedViewModel { get; private set; }
        public WaterTemperatureGraphViewModel WaterTempViewModel { get; private set; }
        public WaterDepthViewModel WaterDepthViewModel { get; private set; }
        public WaterGageHeightGraphViewModel WaterGageHeightViewModel { get; private set; }
        public WaterFlowGraphViewModel WaterFlowViewModel { get; private set; }

        /// <summary>
        /// Builds a new list on every get, in a fixed order. ForEach over it, as in LoadWeather,
        /// touches all seven charts at once.
        /// </summary>
        public List<BaseWeatherGraphViewModel> WeatherViewModels
        {
            get
            {
                return new List<BaseWeatherGraphViewModel>
                {
                    AirTempViewModel,
                    AirPressureViewModel,
                    WindSpeedViewModel,
                    WaterTempViewModel,
                    WaterDepthViewModel,
                    WaterGageHeightViewModel,
                    WaterFlowViewModel,
                };
            }
        }

        private readonly MvxObservableCollection<BadgeGroupItemViewModel> _earnedBadgeGroupItemViewModels = new MvxObservableCollection<BadgeGroupItemViewModel>();
        private readonly MvxObservableCollection<DataCell> _tripStatisticViewModels = new MvxObservableCollection<DataCell>();
        /// <summary>
        /// A new combined collection on every get, with badge groups first and statistic cells
        /// after. LoadBadgesForTrip and LoadStatistics raise PropertyChanged for it after replacing
        /// either backing collection, so bindings re-read the merged list.
        /// </summary>
        public MvxObservableCollection<MvxViewModel> AllStatisticItemViewModels => new MvxObservableCollection<MvxViewModel>(_earnedBadgeGroupItemViewModels.Cast<MvxViewModel>().Concat(_tripStatisticViewModels.Cast<MvxViewModel>()));

        private MvxObservableCollection<TripPhotoItemViewModel> _tripPhotoViewModels;
        public MvxObservableCollection<TripPhotoItemViewModel> TripPhotoViewModels
        {
            get => _tripPhotoViewModels;
            set => SetProperty(ref _tripPhotoViewModels, value);
        }

        private MvxObservableCollection<TripDetailsUserGearItemViewModel> _gearItemViewModels = new MvxObservableCollection<TripDetailsUserGearItemViewModel>();
        public MvxObservableCollection<TripDetailsUserGearItemViewModel> GearItemViewModels
        {
            get => _gearItemViewModels;
            set => SetProperty(ref _gearItemViewModels, value);
        }

        private DateTimeOffset _tripDate;
        public DateTimeOffset TripDate
        {
            get => _tripDate;
            set => SetProperty(ref _tripDate, value);
        }

        private double? _tripDistance;
        public double? TripDistance
        {
            get => _tripDistance;
            set => SetProperty(ref _tripDistance, value);
        }

        private TripMode? _tripMode;
        public TripMode? TripMode
        {
            get => _tripMode;
            set => SetProperty(ref _tripMode, value);
        }

        private bool _containsGaps;
        /// <summary>
        /// Gaps are hidden while _trip is null, because the null-coalescing default treats a
        /// missing trip as created by the vision source.
        /// </summary>
        public override bool TripPathContainsGap
        {
            // A gap is never reported for trips created by ZaldevanVision. A null Trip counts as
            // created by it, so no gap is shown before the trip loads.
            get => _containsGaps && (Trip?.CreatedByZaldevanVision ?? true) == false;
            protected set => SetProperty(ref _containsGaps, value);
        }

        /// <summary>
        /// Command for the gap-info control; it shows the prompt in HandleTripGapInfoTapped.
        /// </summary>
        public IMvxAsyncCommand TripGapInfoCommand => new MvxAsyncCommand(HandleTripGapInfoTapped);

        public string Title => "Trip Details";
        
        /// <summary>
        /// Before a collection exists the lifted comparison null &lt;= 0 is false, so neither flag
        /// reads true until its list is built. WaypointsDrawn raises both flags after the photos
        /// and gear are rebuilt.
        /// </summary>
        public bool TripHasNoPhotos => TripPhotoViewModels?.Count <= 0;
        public bool TripHasNoGear => GearItemViewModels?.Count <= 0;

        /// <summary>
        /// Subscriptions are made before the trip is read, so a sync message arriving during the
        /// load is not missed. If the lookup fails, the failure is only logged and _trip stays
        /// null; a successful result with a null payload throws instead.
        /// </summary>
        public void Prepare(int tripId)
        {
            _tripsFullySyncedListener.Subscribe(HandleTripsFullySynced);

            //Subscribe to the NavigationService WillClose handler
            NavigationService.WillClose += NavigationServiceBeforeCloseHandler;

            var getResult = TripDataService.GetTrip(tripId);
            if (getResult.Success)
            {
                _trip = getResult.Payload ?? throw new Exception("Failed to GetTrip");
                TripName = Trip.Name;
                TripDate = Trip.TripStart;
                TripDistance = Trip.Distance;
                TripMode = Trip.TripMode;

                // A trip already fully synced unblocks the updated-weather fetch at once.
                // Otherwise HandleTripsFullySynced does it when the sync message names this trip.
                if (Trip.IsFullySynced == true)
                {
                    _tripSyncedTcs.TrySetResult(null);
                }
            }
            else
            {
                LoggingService.LogServiceResult(getResult, "Error loading trip by id in trip details view model");
            }
        }

        /// <summary>
        /// Runs whenever any view model is about to close. When this screen or one of the
        /// gear-selection screens closes, nothing reloads. When any other screen closes, such as
        /// waypoint details or trip edit, badges, statistics and gear are reloaded on the thread
        /// pool, because that screen may have changed them.
        /// </summary>
        private void NavigationServiceBeforeCloseHandler(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            if (e.ViewModel is TripDetailsViewModel
                || e.ViewModel is SelectGearViewModel
                || e.ViewModel is SelectTackleViewModel
                || e.ViewModel is SelectRodComboViewModel
                || e.ViewModel is SelectGearContainerViewModel)
            {
                // None of these use the trip so let's do early return
                return;
            }

            Task.Run(() => LoadBadgesForTrip());

            Task.Run(async () => await LoadStatistics());

            Task.Run(async () => await LoadGearForTrip());

        }

        /// <summary>
        /// Runs the loaders one after another on a background thread. Passing the view-destroyed
        /// token means the task does not start if the view is already gone. The
        /// OperationCanceledException raised by the loaders' token checks ends the chain quietly.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            Task.Run(() =>
            {
                try
                {
                    LoadWeather();
                    LoadBadgesForTrip();
                    LoadStatistics();
                    LoadGearForTrip();
                }
                catch (OperationCanceledException)
                {
                    //It's okay, just exit
                }

            }, ViewDestroyedCancellationTokenSource.Token);
        }

        /// <summary>
        /// After waypoint details close, the counts and gear can differ, so both are rebuilt.
        /// </summary>
        protected override void ReturnedFromWaypointsDetails()
        {
            LoadStatistics();
            LoadGearForTrip();
        }
        /// <summary>
        /// A new waypoint changes the waypoint and catch counts and can add gear, so both are
        /// rebuilt.
        /// </summary>
        protected override void NewWaypointCreated()
        {
            LoadStatistics();
            LoadGearForTrip();
        }
        /// <summary>
        /// Runs once the base class has drawn the waypoints. It rebuilds the photo tiles on the UI
        /// thread, then the gear tiles, then raises the empty flags that depend on both.
        /// </summary>
        protected override async Task WaypointsDrawn()
        {
            await RunOnUIThread(() =>
            {
                // Start-trip and end-trip markers are left out of the photo strip; every other
                // waypoint gets a tile.
                var waypointsToShow = Waypoints
                    .Where(w => w.WaypointType != WaypointType.StartTrip && w.WaypointType != WaypointType.EndTrip)
                    .ToList();

                // A tile uses the waypoint's photo file under the user data path when
                // PhotoFileName is set, and an image chosen by GetWaypointsImage otherwise. The
                // image name is passed only for real photos, and the caption comes from
                // GetCustomName.
                TripPhotoViewModels = new MvxObservableCollection<TripPhotoItemViewModel>(waypointsToShow.Select(w => new TripPhotoItemViewModel(w.Id.Value, string.IsNullOrWhiteSpace(w.PhotoFileName) ? w.GetWaypointsImage() : Path.Combine(FileManager.GetUserDataPath(), w.PhotoFileName), string.IsNullOrWhiteSpace(w.PhotoFileName) ? null : w.GetImageName(), Extensions.Extensions.GetCustomName(w, CatchDataService, _speciesDataService, WaypointDataService, _currentGearService))));
                TripPhotoViewModels.Add(new TripPhotoItemViewModel(_addWaypointId, "plus.png", null, "Add Waypoint")); // just keeping a plus image in the system so we don't have to work in network media stuff over here.
            });

            await LoadGearForTrip();

            await RaisePropertyChanged(() => TripHasNoPhotos);
            await RaisePropertyChanged(() => TripHasNoGear);
        }
        /// <summary>
        /// Waypoints are awaited before the path points are drawn, so WaypointsDrawn and the path
        /// drawing happen in that order.
        /// </summary>
        protected override async Task LoadMapContents()
        {
            await LoadAndDrawAllTripWaypoints();
            LoadAndDrawAllTripPathPoints();
        }

        /// <summary>
        /// Cached conditions are drawn first with setLoadingIfEmpty true. If the cache loads and
        /// TripHasWeatherGaps finds no gap, the charts leave the loading state and no server fetch
        /// happens. A failed cache marks every chart empty, and a failed cache or a gap falls
        /// through to the background fetch below.
        /// </summary>
        private void LoadWeather()
        {
            try
            {
                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var getResult = _weatherConditionsDataService.GetConditionsForTrip(Trip.Id.Value);

                if (getResult.Success)
                {
                    var tripWeatherData = getResult.Payload.ToArray();

                    SetWeatherData(tripWeatherData, true);
                    if (!PelraRio.Common.Services.Data.WeatherConditionsDataService.TripHasWeatherGaps(Trip, tripWeatherData))
                    {
                        RunOnUIThread(() => WeatherViewModels.ForEach(vm => vm.IsLoading = false));
                        return;
                    }
                }
                else
                {
                    SetWeatherChartsEmpty(true);

                    LoggingService.LogServiceResult(getResult, "Error loading cached weather conditions for Trip in TripDetailsViewModel");
                }

                // Runs off the calling thread, so LoadWeather returns immediately while the charts
                // stay in the loading state until the finally block below.
                Task.Run( async () =>
                {
                    try
                    {
                        ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                        // Blocks until the trip is reported fully synced or the view is destroyed;
                        // cancellation lands in the OperationCanceledException catch.
                        await _tripSyncedTcs.Task.WaitAsync(ViewDestroyedCancellationTokenSource.Token);
                        long? serverId = Trip.ServerId;

                        // Sync may have assigned a server id after Prepare loaded _trip, so the
                        // stored trip is re-read. If it still has no server id, the method
                        // returns, and the finally block still clears the loading state.
                        if (!serverId.HasValue)
                        {
                            var updatedTripResult = TripDataService.GetTrip(Trip!.Id!.Value);

                            if (updatedTripResult.Failure || !updatedTripResult.Payload.ServerId.HasValue)
                            {
                                return;
                            }

                            serverId = updatedTripResult.Payload.ServerId;
                        }

                        // Fetches by both the local id and the server id. Only a successful,
                        // non-empty result clears the empty flag and replaces the cached points;
                        // anything else is logged and the cached view stays.
                        var updatedWeatherRequest = await _weatherConditionsDataService.GetUpdatedWeatherConditionsForTrip(Trip.Id.Value, serverId!.Value, ViewDestroyedCancellationTokenSource.Token);

                        if (updatedWeatherRequest.Success && updatedWeatherRequest.Payload.Any())
                        {
                            SetWeatherChartsEmpty(false);
                            SetWeatherData(updatedWeatherRequest.Payload.ToArray(), false);
                        }
                        else
                        {
                            LoggingService.LogServiceResult(updatedWeatherRequest, "Error loading updated weather conditions for Trip in TripDetailsViewModel");
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Pass
                    }
                    catch (Exception e)
                    {
                        LoggingService.LogException(e, "Error loading updated weather conditions for Trip in TripDetailsViewModel");
                    }
                    finally
                    {
                        // Runs on success, failure, early return and cancellation alike, so every
                        // chart always leaves the loading state once this task ends.
                        await RunOnUIThread(() =>
                        {
                            foreach (var viewModel in WeatherViewModels)
                            {
                                viewModel.IsLoading = false;
                            }
                        });
                    }
                }, ViewDestroyedCancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                //It's okay, just exit
            }
        }

        /// <summary>
        /// Reads all badges earned on this trip and groups them by brand id, one group item per
        /// brand, built from the first badge's Brand. For example, badges from brands 3, 3 and 7
        /// give two groups: brand 3 with two badges and brand 7 with one. On a failed request the
        /// previous groups remain, but the change notification is still raised.
        /// </summary>
        private void LoadBadgesForTrip()
        {
            // A trip with no local id has nothing to query, so the method exits; a null Trip would
            // throw here.
            if (!Trip.Id.HasValue)
            {
                return;
            }

            try
            {
                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var allBadgesRequest = _userBadgeDataService.GetAllBadgesForTrip(Trip.Id.Value);

                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var badges = allBadgesRequest.Payload;
                if (allBadgesRequest.Success) _earnedBadgeGroupItemViewModels.ReplaceWith(badges.GroupBy(b => b.Brand.Id).Where(g => g.Any()).Select(g => new BadgeGroupItemViewModel(g.First().Brand, g)));
                this.RunOnUIThread(() => this.RaisePropertyChanged(() => AllStatisticItemViewModels));
            }
            catch (OperationCanceledException)
            {
                //It's okay, just exit
            }
        }

        /// <summary>
        /// Builds the statistic cells in a fixed order: Catches, Species, Time, Miles, Gear
        /// Changes, Waypoints. A cell is added only when its request succeeds or its value is
        /// present, so a failed count is left out rather than shown as zero. Token checks between
        /// the data calls stop the work before the next query once the view is destroyed.
        /// </summary>
        private async Task LoadStatistics()
        {
            try
            {
                var newViewModels = new List<DataCell>();

                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var catchCountRequest = WaypointDataService.GetCatchCountForTrip(Trip.Id.Value, ViewDestroyedCancellationTokenSource.Token);
                if (catchCountRequest.Success) newViewModels.Add(new DataCell { DescriptionLabel = "Catches", DataNumberLabel = catchCountRequest.Payload.ToString() });

                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var speciesCountRequest = _speciesDataService.GetSpeciesCountForTrip(Trip.Id.Value, ViewDestroyedCancellationTokenSource.Token);
                if (speciesCountRequest.Success) newViewModels.Add(new DataCell { DescriptionLabel = "Species", DataNumberLabel = speciesCountRequest.Payload.ToString() });

                // TimeSpan's default format is used, so 1 hour 30 minutes shows as "01:30:00".
                if (Trip.ActiveTime is TimeSpan activeTime) newViewModels.Add(new DataCell { DescriptionLabel = "Time", DataNumberLabel = Trip.ActiveTime.ToString() });

                // Math.Round with no mode rounds halves to even and shows no decimals. For
                // example, 2.5 shows "2", 3.5 shows "4" and 12.4 shows "12"; Trip.Distance is
                // shown as stored, with no unit conversion here.
                if (Trip.Distance.HasValue) newViewModels.Add(new DataCell { DescriptionLabel = "Miles", DataNumberLabel = $"{Math.Round(Trip.Distance.GetValueOrDefault(), 0)}" });

                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var gearChangeCountRequest = WaypointDataService.GetGearChangeCountForTrip(Trip.Id.Value, ViewDestroyedCancellationTokenSource.Token);
                if (gearChangeCountRequest.Success) newViewModels.Add(new DataCell { DescriptionLabel = "Gear Changes", DataNumberLabel = gearChangeCountRequest.Payload.ToString() });

                ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                var waypointCountRequest = WaypointDataService.GetWaypointCountForTrip(Trip.Id.Value, ViewDestroyedCancellationTokenSource.Token);
                if (waypointCountRequest.Success) newViewModels.Add(new DataCell { DescriptionLabel = "Waypoints", DataNumberLabel = waypointCountRequest.Payload.ToString() });

                // The whole list is swapped in one step, so a cancelled run leaves the previous
                // cells untouched.
                _tripStatisticViewModels.ReplaceWith(newViewModels);
                await RunOnUIThread(() => RaisePropertyChanged(() => AllStatisticItemViewModels));
            }
            catch (OperationCanceledException)
            {
                //It's okay, just exit
            }
        }

        /// <summary>
        /// Rebuilds the gear tiles from the gear snapshot of every waypoint, in waypoint order.
        /// When there are no waypoints the list is left as it was, with no add buttons. Waypoints
        /// is copied with ToList, so the loop is not affected if the base list changes while it
        /// runs.
        /// </summary>
        private async Task LoadGearForTrip()
        {
            using var _ = await _loadGearLock.LockAsync();

            if (Waypoints.Count > 0)
            {
                try
                {
                    var gearItemViewModels = new List<TripDetailsUserGearItemViewModel>();

                    foreach (var waypoint in Waypoints.ToList())
                    {
                        ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                        var userGearReferenceRequest = WaypointDataService.GetUserGearSnapshotForWaypoint(waypoint.Id.Value);

                        // Waypoints whose snapshot fails to load or is null add no gear; they do
                        // not abort the rebuild.
                        if (userGearReferenceRequest.Failure || userGearReferenceRequest.Payload == null)
                            continue;

                        foreach (var gearReference in userGearReferenceRequest.Payload)
                        {
                            ViewDestroyedCancellationTokenSource.Token.ThrowIfCancellationRequested();

                            TripDetailsUserGearItemViewModel viewModel = null;

                            // The reference's type string chooses the data service and gear type.
                            // Any type not matched here is silently skipped.
                            switch (gearReference.Type)
                            {
                                case "UserLure":
                                    viewModel = GetGearViewModel(gearReference, i => _userLureDataService.Get(i), GearType.Lure);
                                    break;

                                case "UserFly":
                                    viewModel = GetGearViewModel(gearReference, i => _userFlyDataService.Get(i), GearType.Fly);
                                    break;

                                case "UserBait":
                                    viewModel = GetGearViewModel(gearReference, i => _userBaitDataService.Get(i), GearType.Bait);
                                    break;

                                case "UserRig":
                                    viewModel = GetGearViewModel(gearReference, i => _userRigDataService.Get(i), GearType.Rig);
                                    break;

                                case "UserVessel":
                                    viewModel = GetGearViewModel(gearReference, i => _userVesselDataService.Get(i), GearType.Vessel);
                                    break;

                                case "UserConnectedTech":
                                    viewModel = GetGearViewModel(gearReference, i => _userConnectedTechDataService.Get(i), GearType.ConnectedTech);
                                    break;

                                default:
                                    break;
                            }

                            if (viewModel != null)
                            {
                                gearItemViewModels.Add(viewModel);
                                UserGearId = viewModel.RecordId;
                            }
                            viewModel = null;
                        }
                    }

                    // The "Add Gear" tile always follows the real gear once at least one waypoint
                    // exists, using _addGearId so the selection command can recognise it.
                    gearItemViewModels.Add(new TripDetailsUserGearItemViewModel(_addGearId, "Add Gear", GearType.Bait, null, false, true)); // just keeping a plus image in the system so we don't have to work in network media stuff over here.

                    // The "Add Kayak" tile appears only on a paddle trip whose start-trip snapshot
                    // has no vessel.
                    if (ShouldShowAddKayak())
                    {
                        // Add Kayak button
                        gearItemViewModels.Add(new TripDetailsUserGearItemViewModel(_addKayakId, "Add Kayak", GearType.Vessel, null, false, true)); // just keeping a plus image in the system so we don't have to work in network media stuff over here.
                    }

                    // The collection is replaced on the UI thread because it is bound to the view.
                    await RunOnUIThread(() => GearItemViewModels.ReplaceWith(gearItemViewModels));

                    // Captures gearItemViewModels, so gear already added earlier in this rebuild
                    // is skipped. For example, waypoint A with lure 5 and waypoint B with lure 5
                    // and fly 5 give the tiles lure 5 then fly 5. A failed lookup returns null and
                    // the reference is dropped. The tile's type comes from the loaded record's
                    // GearType.
                    TripDetailsUserGearItemViewModel GetGearViewModel<TUserGear>(UserGearReference reference, Func<int, ServiceResult<TUserGear>> getGear, GearType gearType) where TUserGear : UserGear
                    {
                        if (gearItemViewModels.Any(i => i.RecordId == reference.Id && i.Type == gearType))
                            return null;

                        var gearResult = getGear(reference.Id);
                        if (gearResult.Failure)
                            return null;

                        var gear = gearResult.Payload;
                        var (imagePath, usesAltEquipmentImage) = gear.GetPreferredDisplayImage();
                        return new TripDetailsUserGearItemViewModel(gear.Id.Value, gear.GetDisplayName(true), gear.GearType, imagePath, usesAltEquipmentImage, false);
                    }
                }
                catch (OperationCanceledException)
                {
                    //It's okay, just exit
                }
            }
        }

        /// <summary>
        /// Sets the same empty flag on all seven charts. LoadWeather sets it true when the cache
        /// fails and false once updated data arrives.
        /// </summary>
        private void SetWeatherChartsEmpty(bool empty)
        {
            AirTempViewModel.IsEmpty = empty;
            WaterTempViewModel.IsEmpty = empty;
            WaterDepthViewModel.IsEmpty = empty;
            AirPressureViewModel.IsEmpty = empty;
            WindSpeedViewModel.IsEmpty = empty;
            WaterGageHeightViewModel.IsEmpty = empty;
            WaterFlowViewModel.IsEmpty = empty;
        }

        /// <summary>
        /// Readings whose AirPressure is exactly 0 are dropped. The rest have their timestamps
        /// moved to the trip's offset in place, which keeps the same instant; for example,
        /// 14:00+00:00 with a -05:00 offset becomes 09:00-05:00. The filter is a deferred query
        /// that each chart re-enumerates; because only Timestamp is changed, each enumeration
        /// yields the same readings.
        /// </summary>
        private void SetWeatherData(WeatherConditions[] weatherData, bool setLoadingIfEmpty)
        {
            var weatherToDisplay = weatherData.Where(w => w.AirPressure != 0);
            foreach (var weatherCondition in weatherToDisplay)
            {
                weatherCondition.Timestamp = weatherCondition.Timestamp.ToOffset(Trip.Offset());
            }


            RunOnUIThread(() =>
            {
                AirTempViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                WaterTempViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                WaterDepthViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                AirPressureViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                WindSpeedViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                WaterGageHeightViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
                WaterFlowViewModel.SetDataPoints(weatherToDisplay, setLoadingIfEmpty);
            });
        }

        /// <summary>
        /// All cleanup depends on viewFinishing, so a view destroyed without finishing keeps its
        /// sync subscription and WillClose handler.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing) _tripsFullySyncedListener.Unsubscribe();

            //If this view model is closing and the final response hasn't been set yet, set it
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            //Unsubscribe the NavigationService WillClose handler
            if (viewFinishing) NavigationService.WillClose -= NavigationServiceBeforeCloseHandler;
            
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Blank or whitespace names are rejected without saving. The return value tells the base
        /// class whether the new name was accepted. A save failure shows an error message, logs the
        /// result and returns false.
        /// </summary>
        protected override bool TripNameChanged(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName)) return false;

            Trip.Name = newName;
            var result = TripDataService.SaveTrip(Trip);
            if (result.Failure)
            {
                InvokeShowMessage("Error", "Unable to change this Trip name");

                LoggingService.LogServiceResult(result, "Error changing TripName for trip in TripDetailsViewModel");

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// On success the screen closes with a result whose flag is true, so the caller learns the
        /// trip was deleted; on failure the screen stays open and shows an error.
        /// </summary>
        protected override void DeleteTrip()
        {
            var result = TripDataService.DeleteTrip(Trip);
            if (result.Success)
            {
                NavigationService.Close(this, new TripDetailsNavigationResult(Trip, true));
            }
            else
            {
                InvokeShowMessage("Error", "Unable to delete this Trip");

                LoggingService.LogServiceResult(result, "Error deleting trip in TripDetailsViewModel");
            }
        }

        /// <summary>
        /// The whole body sits in a try block, so any failure is logged rather than escaping this
        /// async void. A null edit result means the edit screen closed with nothing to apply. A
        /// deletion there moves on to the logbook; otherwise the trip is re-read and the name and
        /// mode are refreshed from it.
        /// </summary>
        protected override async void PresentEditOptions()
        {
            try
            {
                var param = new EditTripParams(Trip.Id.Value);
                var editTripResult = await NavigationService.Navigate<StartTripViewModel, EditTripParams, EditTripResult>(param);

                if (editTripResult == null)
                {
                    return;
                }

                if (editTripResult.DidDeleteTrip)
                {
                    await NavigationService.Navigate<LogbookViewModel>();
                    return;
                }

                var tripResult = TripDataService.GetTrip(Trip.Id.Value);
                if (tripResult.Failure)
                {
                    return;
                }

                _trip = tripResult.Payload ?? throw new Exception("Failed to GetTrip");

                TripName = Trip.Name;
                TripMode = Trip.TripMode;
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Error reloading trip after call to Edit Trip");
            }
        }

        /// <summary>
        /// Closes with a result whose flag is false, marking a normal close without deletion.
        /// </summary>
        protected override Task CloseAsync() => NavigationService.Close(this, new TripDetailsNavigationResult(Trip, false));

        public IMvxAsyncCommand ShareCommand => new MvxAsyncCommand(Share);

        /// <summary>
        /// Sharing needs a server id, so an unsynced trip only gets a notice. The share model
        /// supplies the link and the id that the friends callback passes to
        /// ApiService.ShareToFriends. A completed share is reported to the badges service and
        /// logged. Every failure logs the failure event, with a message chosen by exception type:
        /// no connection, not synced, or any other error.
        /// </summary>
        private async Task Share()
        {
            if (!Trip.ServerId.HasValue)
            {
                await ShowAcknowledgement("Trip Not Synced",
                "Your trip hasn't yet synced to the ZALDEVAN servers. Please try again later.");
                return;
            }

            try
            {
                var shareModel = await TripDataService.ShareTrip(Trip);
                
                var shareLink = shareModel.Url;
                var shareSubject = $"{GetUserDisplayName()} has shared a trip with you on ZALDEVAN";
                var shareText = $"{GetUserDisplayName()} has shared a trip with you on ZALDEVAN. Click here to access: {shareLink}";

                var shareParams = new ShareParams(shareSubject, shareText, shareLink, friends => ApiService.ShareToFriends(shareModel!.Id, SharedPageTypeEnum.Trip, friends));

                var shareResult = await this.ShowViewModelForResult<ShareViewModel, ShareParams, ShareResult>(shareParams);

                if (shareResult.Shared)
                {
                    _badgesService.TripShared();

                    LoggingService.LogEvent(_tripSharedEvent);
                }
            }
            catch (ConnectivityException)
            {
                InvokeShowMessage("No Internet Connection", "Please try again when you have an Internet connection.");

                LoggingService.LogEvent(_tripShareFailedEvent);
            }
            catch (EntityNotSyncedException)
            {
                InvokeShowMessage("Trip Not Synced", "Your trip hasn't yet synced to the ZALDEVAN servers. Please try again later");

                LoggingService.LogEvent(_tripShareFailedEvent);
            }
            catch (Exception e)
            {
                InvokeShowMessage("Trip Share Failed", "Something went wrong. Please try again");

                LoggingService.LogEvent(_tripShareFailedEvent);
                LoggingService.LogException(e, $"Failed to share trip {Trip.Id} (server ID {Trip.ServerId}");
            }
        }

        /// <summary>
        /// The command parameter selects automatic replay when the full-screen map opens.
        /// </summary>
        public IMvxAsyncCommand<bool> ShowFullScreenMapCommand => new MvxAsyncCommand<bool>(async autoReplay =>
        {
            await ShowFullScreenMap(autoReplay);
        });

        /// <summary>
        /// The bundle passes the current map service, map init state, trip, waypoints, path points
        /// and load-failure flag, so the full-screen map starts from what this screen already
        /// holds. Only a non-null result raises the return interaction, sets MapLoadedEvent and
        /// redraws the waypoints.
        /// </summary>
        private async Task ShowFullScreenMap(bool autoReplay, bool showAddWaypointPrompt = false)
        {
            _willPresentFullScreenMapInteraction.Raise();

            if (autoReplay)
            {
                LoggingService.LogEvent("Trip Replay Start - from minimap");
            }

            var bundle = new FullScreenTripMapBundle(
                MapService,
                MapInit,
                Trip,
                Waypoints,
                TripPathPoints,
                autoReplay,
                MapFailedToLoad,
                showAddWaypointPrompt);
            var result = await this.ShowViewModelForResult<FullScreenTripMapViewModel, FullScreenTripMapBundle, FullScreenTripMapResult>(bundle);

            if (result != null)
            {
                _didReturnFromFullScreenMapInteraction.Raise();

                MapLoadedEvent.Set();

                await LoadAndDrawAllTripWaypoints();
            }
        }

        /// <summary>
        /// The add tile opens the full-screen map with the add-waypoint prompt. Any other tile is
        /// matched to a waypoint by id; if none matches, nothing happens. A match opens waypoint
        /// details at its coordinates, cast to double.
        /// </summary>
        public IMvxAsyncCommand<TripPhotoItemViewModel> PhotoSelectedCommand => new MvxAsyncCommand<TripPhotoItemViewModel>(async photoItem =>
        {
            if (photoItem.WaypointId == _addWaypointId)
            {
                await ShowFullScreenMap(false, true);
                return;
            }

            var selectedWaypoint = Waypoints.FirstOrDefault(w => w.Id == photoItem.WaypointId);
            if (selectedWaypoint is { })
            {
                await ShowWaypointDetails(new WaypointDetailsCommandParameter(
                    selectedWaypoint.Id.Value, 
                    selectedWaypoint.WaypointType,
                    new MvxGeoLocation
                    {
                        Coordinates = new MvxCoordinates
                        {
                            Latitude = (double)selectedWaypoint.Latitude,
                            Longitude = (double)selectedWaypoint.Longitude
                        }
                    }));
            }
        });

        /// <summary>
        /// The two sentinel ids are checked before the type switch, because button tiles also carry
        /// a gear type. Each real gear type opens its own detail screen; a null result leaves the
        /// tile unchanged, and a non-null result updates or removes it.
        /// </summary>
        public IMvxAsyncCommand<TripDetailsUserGearItemViewModel> GearItemSelectedCommand => new MvxAsyncCommand<TripDetailsUserGearItemViewModel>(async item =>
        {
            if (item.RecordId == _addGearId)
            {
                await AddGearToTrip();
                return;
            }

            if (item.RecordId == _addKayakId)
            {
                await AddKayakToTrip();
                return;
            }

            switch (item.Type)
            {
                case GearType.Bait:
                    var baitResult = await this.ShowViewModelForResult<BaitDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserBait>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (baitResult != null) HandleReturnFromGearDetails(item, baitResult.Item, baitResult.WasDeleted);

                    break;

                case GearType.Fly:
                    var flyResult = await this.ShowViewModelForResult<FlyDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserFly>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (flyResult != null) HandleReturnFromGearDetails(item, flyResult.Item, flyResult.WasDeleted);

                    break;

                case GearType.Lure:
                    var lureResult = await this.ShowViewModelForResult<LureDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserLure>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (lureResult != null) HandleReturnFromGearDetails(item, lureResult.Item, lureResult.WasDeleted);

                    break;

                case GearType.Vessel:
                    var vesselResult = await this.ShowViewModelForResult<VesselDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserVessel>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (vesselResult != null) HandleReturnFromGearDetails(item, vesselResult.Item, vesselResult.WasDeleted);

                    break;

                case GearType.Rig:
                    var rigResult = await this.ShowViewModelForResult<RigDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserRig>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (rigResult != null) HandleReturnFromGearDetails(item, rigResult.Item, rigResult.WasDeleted);

                    break;

                case GearType.ConnectedTech:
                    var connectedTechResult = await this.ShowViewModelForResult<ConnectedTechDetailsViewModel, GearDetailsBundle, GearDetailsResult<UserConnectedTech>>(new GearDetailsBundle(item.RecordId, true, true));
                    if (connectedTechResult != null) HandleReturnFromGearDetails(item, connectedTechResult.Item, connectedTechResult.WasDeleted);

                    break;
            }
        });

        /// <summary>
        /// Merges the selected gear into the start-trip waypoint's snapshot, skipping references
        /// that already match on both type and id. For example, a snapshot holding UserLure 4 plus
        /// a selection of UserLure 4 and UserFly 9 adds only the fly. The waypoint is saved only
        /// when something was added, and the tiles reload only after a successful save.
        /// </summary>
        private async Task AddGearToTrip()
        {
            var startTripWaypoint = GetStartTripWaypoint();
            if (startTripWaypoint == null)
                return;

            var selectGearResult = await this.ShowViewModelForResult<SelectGearViewModel, SelectGearResult>();
            if (selectGearResult == null)
                return;
            var startTripSnapshot = startTripWaypoint.GearSnapshot;

            bool gearAdded = false;
            foreach (var userGearReference in selectGearResult.UserGearReferences)
            {
                if (startTripSnapshot.AllGear.Any(ugr => ugr.Type == userGearReference.Type && ugr.Id == userGearReference.Id))
                    continue;

                startTripSnapshot.AllGear.Add(userGearReference);
                gearAdded = true;
            }

            if (gearAdded)
            {
                var saveResult = WaypointDataService.SaveWaypoint(startTripWaypoint);

                if (saveResult.Failure)
                {
                    LoggingService.LogException(new AddGearToTripException($"Failed to save start trip waypoint when adding gear: {saveResult.FailureMessage}"));
                }
                else
                {
                    await LoadGearForTrip();
                }
            }
        }

        private async Task AddKayakToTrip()
        {
            // Kayaks can be added only on a paddle trip, the same rule ShouldShowAddKayak uses for
            // showing the button.
            if (Trip.TripMode != JalvoTro.Shared.Enums.TripMode.Paddle)
                return;

            var selectKayakResult = await this.ShowViewModelForResult<SelectKayakViewModel, SelectKayakResult>();
            if (selectKayakResult == null)
                return;

            // The chosen kayak id is cast to int and stored as the trip's current kayak through
            // the waypoint service; success triggers a gear reload.
            var kayakResult = WaypointDataService.SetCurrentKayak(Trip.Id.Value, (int)selectKayakResult.SelectedKayakId);
            if (kayakResult.Failure)
            {
                LoggingService.LogException(new AddGearToTripException($"Failed to save start trip waypoint when adding kayak: {kayakResult.FailureMessage}"));
            }
            else
            {
                await LoadGearForTrip();
            }
        }

        /// <summary>
        /// Finds the start-trip waypoint's id in Waypoints, then reads that waypoint from the data
        /// service, so callers edit and save the stored record. The result is null when there is no
        /// start marker or the lookup fails.
        /// </summary>
        private Waypoint GetStartTripWaypoint()
        {
            var startTripWaypointId = Waypoints.FirstOrDefault(w => w.WaypointType == WaypointType.StartTrip)?.Id;

            if (startTripWaypointId is null)
                return null;

            var result = WaypointDataService.GetWaypoint(startTripWaypointId.Value);

            if (result.Failure)
                return null;

            return result.Payload;
        }

        /// <summary>
        /// A missing start-trip waypoint or snapshot hides the "Add Kayak" tile. Otherwise it shows
        /// only on a paddle trip with no vessel reference in the snapshot.
        /// </summary>
        private bool ShouldShowAddKayak()
        {
            var gearSnapshot = GetStartTripWaypoint()?.GearSnapshot;

            if (gearSnapshot is null)
                return false;

            return Trip.TripMode == JalvoTro.Shared.Enums.TripMode.Paddle
                && gearSnapshot.UserVesselReference is null;
        }

        /// <summary>
        /// Opens the badge-earned screen for the single tapped badge, paired with its brand's
        /// themed experience.
        /// </summary>
        public IMvxAsyncCommand<NestedCollectionItemViewModel<UserBadge>> BadgeTappedCommand => new MvxAsyncCommand<NestedCollectionItemViewModel<UserBadge>>(item =>
        {
            var bundle = new BadgeEarnedBundle(new Dictionary<UserBadge, ThemedExperienceData>
            {
                { item.Item, ThemedExperienceData.ThemedExperienceForBrand(item.Item.Brand) }
            }, false);

            return this.ShowViewModelAsync<Badges.BadgeEarnedViewModel, BadgeEarnedBundle>(bundle);
        });

        /// <summary>
        /// Replaces the tapped tile in place after returning from gear details: it is removed, and
        /// unless the gear was deleted, a rebuilt tile is inserted at the same index. IndexOf gives
        /// -1 when the tile is no longer in the list, for example after a rebuild, and Math.Max
        /// then inserts the new tile first. The new tile keeps the old tile's gear type.
        /// </summary>
        private void HandleReturnFromGearDetails<T>(TripDetailsUserGearItemViewModel itemViewModel, T newGear, bool wasDeleted) where T: UserGear
        {
            if (!GearItemViewModels.Any()) return;

            var viewModelIndex = GearItemViewModels.IndexOf(itemViewModel);
            GearItemViewModels.Remove(itemViewModel);
            if (!wasDeleted)
            {
                var (imagePath, usesAltEquipmentImage) = newGear.GetPreferredDisplayImage();
                GearItemViewModels.Insert(Math.Max(0, viewModelIndex), new TripDetailsUserGearItemViewModel((int)newGear.Id, newGear.GetDisplayName(true), itemViewModel.Type, imagePath, usesAltEquipmentImage));
            }
        }

        /// <summary>
        /// Matches on the local trip id. A null list or a null Trip never matches, and a match
        /// unblocks the updated-weather fetch.
        /// </summary>
        private void HandleTripsFullySynced(TripsFullySyncedMessage message)
        {
            if (message.FullySyncedTrips?.Any(t => t.Id == Trip?.Id) == true)
            {
                _tripSyncedTcs.TrySetResult(null);
            }
        }

        /// <summary>
        /// Only the "Learn More" choice opens the help page; "OK" just dismisses the prompt.
        /// </summary>
        private async Task HandleTripGapInfoTapped()
        {
            var selection = await ShowPrompt("Location Data Missing", "Dotted paths indicate periods where location data is incomplete. Changes to your device settings may prevent this from occurring in the future.", "OK", "Learn More");
            if (selection == "Learn More")
            {
                InvokeWebUrl("https://support.example/faqs/fixing-location-services/");
            }
        }
    }
}
