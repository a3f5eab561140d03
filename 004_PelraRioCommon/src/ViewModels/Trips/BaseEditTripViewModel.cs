/*
 * Lets the user edit a trip on a map. It loads the trip's waypoints and recorded path through the
 * data services and hands them to MapService for drawing. It also adds waypoints where the user
 * taps, and opens, retypes or removes existing ones. Adding a waypoint first asks for a type, then
 * branches: a catch is saved with a new Catch and opened for editing, a gear change needs a gear
 * selection, and other types are saved directly. Each add or details visit ends by reloading and
 * redrawing the whole list, so Waypoints is replaced rather than patched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Adapters;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using PelraRio.Common.Models.Interaction;
using Wellaro.LogicCommand;
using System;
using System.Linq;
using MoreLinq;

namespace PelraRio.Common.ViewModels.Trips
{
    /// <summary>
    /// Base for screens that edit a trip's map content; subclasses supply Trip. Waypoint and path
    /// loading read Trip.Id.Value, so Trip and its id must be set before they run.
    /// </summary>
    public abstract class BaseEditTripViewModel : BaseTripDetailsViewModel
    {
        private readonly WaypointType[] _uncreatableWaypoints;
        private readonly CurrentGearService _currentGearService;
        private readonly ISpeciesDataService _speciesDataService;
        private readonly ICatchDataService _catchDataService;
        private readonly WaypointDataService _waypointDataService;

        /// <summary>
        /// Path from the last successful GetPathForTrip call. It keeps its previous value when a
        /// load fails or is cancelled, and DrawTripPathPoints reads it as it stands.
        /// </summary>
        protected PathPoint[] TripPathPoints;

        private bool _waypointsLoading;

        /// <summary>
        /// Replaced wholesale by LoadTripWaypoints. GetAssumedTimestampForNewWaypoint and
        /// ShowWaypointDetails read it, so it reflects the last successful load plus any local
        /// removals.
        /// </summary>
        private MvxObservableCollection<IWaypointForDrawing> _waypoints;

        protected abstract Trip Trip { get; }

        protected BaseEditTripViewModel(PelraRio.Common.Services.Mapping.IMapService mapService, CurrentGearService currentGearService,
            ICatchDataService catchDataService, WaypointDataService waypointDataService)
            : base(mapService)
        {
            _currentGearService = currentGearService;
            _catchDataService = catchDataService;
            _waypointDataService = waypointDataService;
        }

        #region Overrides of BaseTripDetailsViewModel

        /// <summary>
        /// Centres the map on the trip's stored position, falling back to 0 when there is no trip
        /// or no coordinate. The decimal values are converted to double for the map.
        /// </summary>
        protected override MvxCoordinates TripLocation => new MvxCoordinates()
        {
            Latitude = (double)(Trip?.Latitude ?? 0),
            Longitude = (double)(Trip?.Longitude ?? 0)
        };

        /// <summary>
        /// Subclasses return false to make taps on the map and on waypoints do nothing.
        /// </summary>
        protected virtual bool AllowInteraction => true;
        /// <summary>
        /// Set from the return value of MapService.AddToTripPath each time the path is drawn.
        /// </summary>
        public virtual bool TripPathContainsGap { get; protected set; }

        #endregion


        /// <summary>
        /// True only while LoadTripWaypoints is querying the service.
        /// </summary>
        public bool WaypointsLoading
        {
            get => _waypointsLoading;
            set => SetProperty(ref _waypointsLoading, value);
        }

        public MvxObservableCollection<IWaypointForDrawing> Waypoints
        {
            get => _waypoints;
            set => SetProperty(ref _waypoints, value);
        }

        /// <summary>
        /// A new command is built on each read of this property, and the waypoint returned by
        /// DropWaypointAtCoordinates is discarded here.
        /// </summary>
        public IMvxAsyncCommand<MvxCoordinates> AddWaypointCommand => new MvxAsyncCommand<MvxCoordinates>(async coordinates => 
            {
                await DropWaypointAtCoordinates(coordinates);
            });

        public IMvxAsyncCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand => new MvxAsyncCommand<WaypointDetailsCommandParameter>(ShowWaypointDetails);

        /// <summary>
        /// Opens the details screen for a tapped waypoint and reacts to the outcome. A type edit
        /// goes through EditWaypointType, and a delete removes the item locally. Unless the lookup
        /// fails, the waypoints are then reloaded and redrawn and the return hook runs.
        /// </summary>
        protected async Task ShowWaypointDetails(WaypointDetailsCommandParameter parameter)
        {
            if (!AllowInteraction)
                return;

            // Trip start and end markers open no details screen.
            if (parameter.WaypointType is WaypointType.StartTrip or WaypointType.EndTrip
                    or WaypointType.EndTrip or WaypointType.StartTrip)
                return;

            var waypointId = parameter.WaypointId;
            // The full Waypoint is fetched by id, because Waypoints holds only IWaypointForDrawing
            // items.
            var waypointDataRequest = WaypointDataService.GetWaypoint(waypointId);

            if (waypointDataRequest.Success)
            {
                var navigationAdapter = new WaypointDetailsNavigationAdapter();
                var waypointDetailsResult = await navigationAdapter.Navigate(waypointDataRequest.Payload);

                // A null result skips both branches and falls through to the reload below.
                if (waypointDetailsResult != null)
                {
                    if (waypointDetailsResult.EditTypeRequested)
                    {
                        await EditWaypointType(parameter);
                    }
                    else if (waypointDetailsResult.WasDeleted)
                    {
                        // Removed from the bound collection at once, even though the reload below
                        // replaces the collection anyway.
                        var waypointToRemove = Waypoints.FirstOrDefault(w => w.Id == waypointDataRequest.Payload.Id);
                        if (waypointToRemove != null)
                            Waypoints.Remove(waypointToRemove);
                    }
                }
            }
            else
            {
                // On a failed lookup the method stops here, without reloading or calling
                // ReturnedFromWaypointsDetails.
                InvokeShowMessage("Failed to load waypoint", waypointDataRequest.FailureMessage);
                return;
            }

            // This also runs after a type edit, whose nested ShowWaypointDetails call has already
            // reloaded once.
            await LoadAndDrawAllTripWaypoints();
            ReturnedFromWaypointsDetails();
        }

        /// <summary>
        /// Hook called after each completed details visit and its reload.
        /// </summary>
        protected virtual void ReturnedFromWaypointsDetails()
        {
        }

        /// <summary>
        /// Lets the user pick a new type and saves it if it differs. It then reopens the details
        /// screen for the same waypoint, so the user lands back on details whether they changed the
        /// type or cancelled.
        /// </summary>
        private async Task EditWaypointType(WaypointDetailsCommandParameter parameter)
        {
            var waypointId = parameter.WaypointId;
            var waypointType = parameter.WaypointType;

            var typeBundle = new WaypointTypeSelectionBundle("Edit Waypoint Type", _uncreatableWaypoints);
            var waypointTypeSelectResult = await ShowViewModelForResult<WaypointTypeSelectionViewModel, WaypointTypeSelectionBundle, WaypointTypeSelectionNavigationResult>(typeBundle);

            if (waypointTypeSelectResult != null)
            {
                var waypointDataRequest = WaypointDataService.GetWaypoint(waypointId);

                if (waypointDataRequest.Success)
                {
                    var waypoint = waypointDataRequest.Payload;
                    if (waypointTypeSelectResult.WaypointType != waypoint.WaypointType)
                    {
                        waypoint.WaypointType = waypointTypeSelectResult.WaypointType;
                        // Kept so the reopened details screen gets the new type instead of the one
                        // from the original tap.
                        waypointType = waypoint.WaypointType;

                        // Changing the type to catch saves a new Catch, linked by WaypointId,
                        // through SaveCatch together with the retyped waypoint. Any other type
                        // saves only the waypoint. A failed catch save is logged but not shown to
                        // the user.
                        if (waypointType == WaypointType.Catch)
                        {
                            var @catch = new Catch{WaypointId = waypointId};

                            var saveCatchResult = CatchDataService.SaveCatch(@catch, waypoint);
                            if (saveCatchResult.Failure)
                            {
                                LoggingService.LogServiceResult(saveCatchResult);
                            }
                        }
                        else
                        {
                            WaypointDataService.SaveWaypoint(waypoint);
                        }

                        // Redrawn here so the map shows the new type before the details screen
                        // reopens.
                        await LoadAndDrawAllTripWaypoints();
                    }
                }
            }

            var bundle = new WaypointDetailsCommandParameter(waypointId, waypointType, parameter.Geolocation);
            // Recursive: the reopened screen can request another type edit, which nests again.
            await ShowWaypointDetails(bundle);
        }

        /// <summary>
        /// Creates a waypoint at a tapped map position once the user picks a type, and returns it.
        /// Returns null when interaction is disabled, the coordinates cannot be converted, the
        /// latitude is beyond MapService.MaxLatitude, or the type picker is cancelled.
        /// </summary>
        protected virtual async Task<Waypoint> DropWaypointAtCoordinates(MvxCoordinates coordinates)
        {
            if (!AllowInteraction)
                return null;

            decimal latitude;
            decimal longitude;
            // Casting a NaN, infinite or out-of-range double to decimal throws OverflowException,
            // so such taps are ignored.
            try
            {
                latitude = (decimal)coordinates.Latitude;
                longitude = (decimal)coordinates.Longitude;
            }
            catch
            {
                return null;
            }

            // Only latitude is bounded here; longitude is passed through as given.
            if (Math.Abs(latitude) > MapService.MaxLatitude)
                return null;

            // Handle Cancel
            var bundle = new WaypointTypeSelectionBundle("Add Waypoint", _uncreatableWaypoints);
            var result = await ShowViewModelForResult<WaypointTypeSelectionViewModel, WaypointTypeSelectionBundle, WaypointTypeSelectionNavigationResult>(bundle);
            if (result == null)
                return null;
            
            // A tap on the map carries no time, so the timestamp is inferred from nearby
            // waypoints.
            var waypoint = new Waypoint
            {
                TripId = Trip.Id,
                Latitude = latitude,
                Longitude = longitude,
                Timestamp = GetAssumedTimestampForNewWaypoint((double)latitude, (double)longitude),
                WaypointSource = (int)WaypointSource.InApp,
                OwnerId = LoginManager.UserId,
                WaypointType = result.WaypointType,
                LastUpdated = DateTimeOffset.Now,
                Notes = result.Notes
            };

            // For a catch, SaveNewCatch stores it through SaveCatch and SaveNewWaypoint is not
            // called. If the catch is not saved, Id is cleared on the returned object.
            if (result.WaypointType == WaypointType.Catch)
            {
                var catchSaved = await SaveNewCatch(waypoint);
                if (!catchSaved)
                {
                    waypoint.Id = null;
                }
            }
            else if (result.WaypointType == WaypointType.GearChange)
            {
                // When the gear picker returns null the waypoint is not saved, but the reload and
                // return below still run.
                var gearSnapshot = await SelectNewGear();
                if (gearSnapshot != null)
                {
                    waypoint.GearSnapshot = gearSnapshot;
                    SaveNewWaypoint(waypoint);
                }
            }
            else
            {
                SaveNewWaypoint(waypoint);
            }

            // The stored entity returned by SaveNewWaypoint is not used; the object returned is
            // the one built above.
            await LoadAndDrawAllTripWaypoints();

            return waypoint;
        }

        /// <summary>
        /// Estimates a time for a new waypoint. With one existing waypoint it copies that time, and
        /// with two it averages both. Otherwise it averages the nearest waypoint's time with that
        /// of a timeline neighbour. Waypoints must hold at least one item.
        /// </summary>
        private DateTimeOffset GetAssumedTimestampForNewWaypoint(double latitude, double longitude)
        {
            if (Waypoints.Count == 1)
            {
                return Waypoints[0].Timestamp;
            }

            if (Waypoints.Count == 2)
            {
                return Utilities.AverageTime(Waypoints[0].Timestamp, Waypoints[1].Timestamp);
            }

            // Nearest by distance in miles from the tap, regardless of time.
            var closestWaypoint = Waypoints.OrderBy(w => MappingUtilities.Distance(latitude, longitude, (double)w.Latitude, (double)w.Longitude, MappingUtilities.DistanceUnits.Miles)).First();
            // Timeline order, used to find neighbours. Entries that share the closest waypoint's
            // timestamp are skipped, so the pair always spans two distinct times.
            var waypoints = Waypoints.OrderBy(w => w.Timestamp).ToList();

            var indexOfClosest = waypoints.IndexOf(closestWaypoint);
            IWaypointForDrawing nextClosestWaypoint = null;
            if (indexOfClosest == 0) // Closest Point is The First Point
            {
                nextClosestWaypoint = waypoints.Skip(1).FirstOrDefault(w => w.Timestamp != closestWaypoint.Timestamp);
            }
            else if (indexOfClosest == waypoints.Count - 1) // Closest Point is The Last Point
            {
                nextClosestWaypoint = waypoints.Take(indexOfClosest).LastOrDefault(w => w.Timestamp != closestWaypoint.Timestamp);
            }
            else // Closest Point is in the middle somewhere
            {
                // Example: with times A 10:00, B 10:20 and C 10:40 and B nearest the tap, previous
                // is A and next is C. Whichever of A and C lies closer to the tap is paired with
                // B.
                var previousWaypoint = waypoints.Take(indexOfClosest).Where(w => w.Timestamp != closestWaypoint.Timestamp).LastOrDefault();
                var nextWaypoint = waypoints.Skip(indexOfClosest + 1).Where(w => w.Timestamp != closestWaypoint.Timestamp).FirstOrDefault();

                if (previousWaypoint != null)
                {
                    // Choose the Closest Waypoint of the available waypoints
                    if (nextWaypoint != null)
                    {
                        var previousDistance = MappingUtilities.Distance(latitude, longitude, (double)previousWaypoint.Latitude, (double)previousWaypoint.Longitude, MappingUtilities.DistanceUnits.Miles);
                        var nextDistance = MappingUtilities.Distance(latitude, longitude, (double)nextWaypoint.Latitude, (double)nextWaypoint.Longitude, MappingUtilities.DistanceUnits.Miles);

                        nextClosestWaypoint = previousDistance < nextDistance ? previousWaypoint : nextWaypoint;
                    }
                    else
                    {
                        nextClosestWaypoint = previousWaypoint;
                    }
                }
                else
                {
                    nextClosestWaypoint = nextWaypoint;
                }
            }

            // Null when every other candidate shares the closest waypoint's timestamp; the new
            // waypoint then takes that time unchanged.
            if (nextClosestWaypoint == null)
                return closestWaypoint.Timestamp;
            return Utilities.AverageTime(closestWaypoint.Timestamp, nextClosestWaypoint.Timestamp);
        }

        /// <summary>
        /// Saves through WaypointDataService, showing and logging any failure. Returns the stored
        /// waypoint, or null on failure.
        /// </summary>
        private Waypoint SaveNewWaypoint(Waypoint waypoint)
        {
            var saveRequest = WaypointDataService.SaveWaypoint(waypoint);
            if (saveRequest.Failure)
            {
                InvokeShowMessage("Error", "Unexpected error saving Waypoint");
                LoggingService.LogServiceResult(saveRequest);
                return null;
            }

            return saveRequest.Payload;
        }

        protected virtual void NewWaypointCreated()
        {
        }

        /// <summary>
        /// Saves an empty Catch against the waypoint, then opens the catch editor for it. Returns
        /// false when the save fails or the editor reports Saved false, and true otherwise.
        /// </summary>
        private async Task<bool> SaveNewCatch(Waypoint waypoint)
        {
            if (waypoint == null)
                return false;

            var @catch = new Catch();
            var catchSaveRequest = CatchDataService.SaveCatch(@catch, waypoint);
            if (catchSaveRequest.Failure)
            {
                InvokeShowMessage("Error", "Unexpected error saving Catch Waypoint");
                LoggingService.LogServiceResult(catchSaveRequest);
                return false;
            }

            var editResult = await ShowViewModelForResult<CatchFishViewModel, CatchFishViewModel.Params, CatchFishViewModel.Result>(new CatchFishViewModel.Params
            {
                Catch = @catch,
                IsNewCatch = true
            });
            // A null editor result counts as saved.
            return editResult?.Saved ?? true;
        }

        /// <summary>
        /// Asks the user for gear, starting from the current rig, lure, bait and fly in
        /// CurrentGearService. The choice becomes a snapshot of typed references; null means the
        /// picker was cancelled.
        /// </summary>
        private async Task<GearSnapshot> SelectNewGear()
        {
            var bundle = new SelectGearNavigationBundle(_currentGearService.UserRigId, _currentGearService.UserLureId, _currentGearService.UserBaitId, _currentGearService.UserFlyId);
            var result = await ShowViewModelForResult<SelectGearViewModel, SelectGearNavigationBundle, SelectGearResult>(bundle);

            if (result != null)
            {
                var gearReferences = new List<UserGearReference>();

                // A rig is recorded alongside at most one of lure, bait or fly, in that order of
                // priority. For example, choosing a lure and a fly yields rig plus lure only.
                // Id.Value requires each chosen item to have an id.
                if (result.UserRig != null)
                {
                    gearReferences.Add(new UserGearReference
                    {
                        Id = result.UserRig.Id.Value,
                        Type = nameof(UserRig)
                    });
                }

                if (result.UserLure != null)
                {
                    gearReferences.Add(new UserGearReference
                    {
                        Id = result.UserLure.Id.Value,
                        Type = nameof(UserLure)
                    });
                }
                else if (result.UserBait != null)
                {
                    gearReferences.Add(new UserGearReference
                    {
                        Id = result.UserBait.Id.Value,
                        Type = nameof(UserBait)
                    });
                }
                else if (result.UserFly != null)
                {
                    gearReferences.Add(new UserGearReference
                    {
                        Id = result.UserFly.Id.Value,
                        Type = nameof(UserFly)
                    });
                }

                // The list can be empty when nothing was chosen, but the snapshot is still
                // non-null, so the gear change is saved.
                return new GearSnapshot
                {
                    AllGear = gearReferences
                };
            }
            return null;
        }

        /// <summary>
        /// Loading is synchronous; only the drawing is awaited.
        /// </summary>
        protected Task LoadAndDrawAllTripWaypoints()
        {
            LoadTripWaypoints();
            return DrawAllTripWaypoints();
        }

        protected void LoadAndDrawAllTripPathPoints()
        {
            LoadTripPathPoints();
            DrawTripPathPoints();
        }

        /// <summary>
        /// Replaces Waypoints with a new collection from the service for the current trip. A failed
        /// result is logged and the previous collection kept, and cancellation on view destruction
        /// is swallowed.
        /// </summary>
        protected void LoadTripWaypoints()
        {
            WaypointsLoading = true;
            try
            {
                try
                {
                    var waypointDataRequest =
                        WaypointDataService.GetWaypointsForDrawing(Trip.Id.Value, ViewDestroyedCancellationTokenSource.Token);
                    if (waypointDataRequest.Success)
                    {
                        Waypoints = new MvxObservableCollection<IWaypointForDrawing>(waypointDataRequest.Payload);
                    }
                    else
                    {
                        LoggingService.LogServiceResult(waypointDataRequest);
                    }
                }
                catch (System.OperationCanceledException)
                {
                }
            }
            finally
            {
                // Reset in finally so the flag clears even if an unexpected exception escapes.
                WaypointsLoading = false;
            }
        }

        /// <summary>
        /// Sends the current collection to the map, then runs the WaypointsDrawn hook.
        /// </summary>
        protected async Task DrawAllTripWaypoints()
        {
            await MapService.DrawTripWaypoints(Waypoints);
            await WaypointsDrawn();
        }

        protected virtual Task WaypointsDrawn()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fills TripPathPoints for the trip. Failures are logged and cancellation is ignored, and
        /// in both cases the previous array is kept.
        /// </summary>
        protected void LoadTripPathPoints()
        {
            try
            {
                var tripPathRequest =
                    TripDataService.GetPathForTrip(Trip.Id.Value,
                        ViewDestroyedCancellationTokenSource.Token);
                if (tripPathRequest.Success)
                {
                    TripPathPoints = tripPathRequest.Payload;
                }
                else
                {
                    LoggingService.LogServiceResult(tripPathRequest);
                }
            }
            catch (System.OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Draws TripPathPoints as a single segment of width 6; call it after LoadTripPathPoints
        /// has filled the array.
        /// </summary>
        protected void DrawTripPathPoints()
        {
            var segment = new PathSegment
            {
                LinePoints = TripPathPoints.ToList()
            };
            TripPathContainsGap = MapService.AddToTripPath(segment, pathWidth: 6);
        }
    }
}
