/*
 * Implements the mapping service on Android with Google Maps, splitting what is drawn into four
 * waypoint layers (trip, packs, historic, pinned), a user-location marker and a trip path. The Map
 * property is the hub: setting it hands the map to every layer through the main-thread dispatcher
 * and sets or resets an async event that SetMapStyle waits on. Drawing and clearing are dispatched
 * to the main thread; some calls return that task and others start it without waiting. Zoom bounds
 * are computed from the layers' stored data, and PrepareForSnapshot and SnapshotComplete hide and
 * then restore the non-trip layers around a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using PelraRio;
using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Mapping;
using PelraRio.Domain;
using MvvmCross.Base;
using MvvmCross.Plugin.Location;
using Nito.AsyncEx;

namespace LorveNex.Droid.Mapping.GMaps
{
    public class GMapsServiceDroid : IGMapsService, IMapSdk
    {
        private GoogleMap _map;
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;

        /// <summary>
        /// Set while a map is attached and reset when it is detached; SetMapStyle awaits it so that
        /// a style chosen before any map exists is applied once one arrives.
        /// </summary>
        private AsyncManualResetEvent _mapSetEvent = new AsyncManualResetEvent(false);

        /// <summary>
        /// The waypoint layers and the user marker keep their data while no map is attached and
        /// rebuild their markers when InitOrResetMap gives them a map.
        /// </summary>
        private WaypointLayer _tripLayer = new WaypointLayer();

        private WaypointLayer _packsLayer = new WaypointLayer();

        private WaypointLayer _historicLayer = new WaypointLayer();

        private WaypointLayer _pinnedLayer = new WaypointLayer();

        private UserLocationMarker _userLocationMarker = new UserLocationMarker();

        private TripPath _tripPath = new TripPath();

        public decimal MaxLatitude => 85.0M;

        public decimal MaxLongitude => 180.0M;

        /// <summary>
        /// Remembers the chosen map type between SetMapStyle calls and starts as satellite.
        /// </summary>
        private int _baseMap = GoogleMap.MapTypeSatellite;

        public GoogleMap Map
        {
            get => _map;
            set
            {
                // Assigning the same map again does nothing, so the layers are not torn down and
                // redrawn needlessly.
                if (_map == value)
                    return;

                _map = value;

                // Rebinding the layers is queued on the main thread and not awaited, so the setter
                // returns before the layers see the new map, while the event below changes at
                // once.
                InitOrResetMap().Ignore();

                if (_map == null)
                    _mapSetEvent.Reset();
                else
                    _mapSetEvent.Set();
            }
        }

        static GMapsServiceDroid()
        {
            // Runs once per process before the first instance is created, so that the Maps SDK is
            // initialized before map objects and bitmap descriptors are made.
            MapsInitializer.Initialize(Android.App.Application.Context);
        }

        public GMapsServiceDroid(IMvxMainThreadAsyncDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Pushes the current map, or null, into every layer and marker; the waypoint layers and
        /// the user marker drop their markers on null and redraw from their stored data when given
        /// a map.
        /// </summary>
        private Task InitOrResetMap()
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _tripLayer.Map = _map;
                _packsLayer.Map = _map;
                _historicLayer.Map = _map;
                _pinnedLayer.Map = _map;
                _userLocationMarker.Map = _map;
                _tripPath.Map = _map;
            });
        }

        public bool AddToTripPath(PathSegment newPathSegment, double pathWidth)
        {
            // Sorting by timestamp makes the segment append in recorded order even if its points
            // arrive out of order.
            var newPath = new Queue<PathPoint>(newPathSegment.LinePoints.OrderBy(p => p.Timestamp));
            // An empty segment leaves the path untouched.
            if (!newPath.Any())
                return false;

            var newPathPoints = newPath.Select(p => new LatLng((double)p.Latitude, (double)p.Longitude));

            var tripPath = _tripPath.Path;
            // The new points are appended to the list read from the trip path, and that extended
            // list is handed back to the trip path on the main thread.
            tripPath.AddRange(newPathPoints);

            _dispatcher
                .ExecuteOnMainThreadAsync(() => _tripPath.Path = tripPath);

            return false;
        }

        public void ClearHistoricalWaypoints()
        {
            // Clear calls are queued on the main thread and not awaited, so callers carry on
            // before the markers are removed.
            _dispatcher.ExecuteOnMainThreadAsync(() => _historicLayer.Clear()).Ignore();
        }

        public void ClearPackWaypoints()
        {
            _dispatcher.ExecuteOnMainThreadAsync(() => _packsLayer.Clear()).Ignore();
        }

        public void ClearTripPath()
        {
            // Replaces the path with a new empty list rather than emptying the existing one.
            _dispatcher.ExecuteOnMainThreadAsync(() => _tripPath.Path = new List<LatLng>());
        }

        public void ClearTripWaypoints()
        {
            _dispatcher.ExecuteOnMainThreadAsync(() => _tripLayer.Clear()).Ignore();
        }

        /// <summary>
        /// Replaces the historic set: entries with ids are updated or removed by id, and entries
        /// without ids are all redrawn.
        /// </summary>
        public Task DrawHistoricalWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _historicLayer.SetWaypoints(waypoints);
            });
        }

        public Task DrawPackWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _packsLayer.SetWaypoints(waypoints);
            });
        }

        public Task DrawPinnedWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _pinnedLayer.SetWaypoints(waypoints);
            });
        }

        /// <summary>
        /// Adds or updates one trip waypoint and leaves the others in place.
        /// </summary>
        public Task DrawTripWaypoint(IWaypointForDrawing waypoint)
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _tripLayer.AddWaypoint(waypoint);
            });
        }

        public Task DrawTripWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
        {
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _tripLayer.SetWaypoints(waypoints);
            });
        }

        public Task<Rect> GetRectForPackWaypoints()
        {
            // Null when the pack layer holds no waypoints, since GetBounds returns null and the ?.
            // chain passes it through.
            return Task.FromResult(_packsLayer?.GetBounds()?.ToRect());
        }

        public Rect GetRectForTrip()
        {
            // The bounds cover both the trip waypoints and every point of the recorded trip path.
            var waypoints =
                _tripLayer?.AllWaypoints?.Select(w => w.Position)
                ?? Enumerable.Empty<LatLng>();

            var spots = waypoints.Concat(_tripPath.Path ?? Enumerable.Empty<LatLng>());

            // With no waypoints and no path points there is nothing to frame, so null is returned.
            if (!spots.Any())
                return null;

            var bounds = new LatLngBounds.Builder();

            foreach (var waypoint in spots)
            {
                bounds.Include(waypoint);
            }

            var rect = bounds.Build().ToRect();
            // A single point, or several identical ones, gives a zero-size rectangle; it is
            // widened by moving the south-west corner 100 units at 225° (about 3.93 rad) and the
            // north-east corner 100 units at 45° (about 0.785 rad), so the box surrounds the
            // point.
            if (rect.Width == 0 && rect.Height == 0)
            {
                var (southWestLatitude, southWestLongitude)
                = MappingUtilities
                    .TranslateCoordinate(rect.SouthLat, rect.WestLong, 100, (225 * Math.PI) / 180);

                var (northEastLatitude, northEastLongitude)
                    = MappingUtilities
                        .TranslateCoordinate(rect.NorthLat, rect.EastLong, 100, (45 * Math.PI) / 180);

                rect = new Rect(southWestLatitude, northEastLatitude, southWestLongitude, northEastLongitude);
            }

            return rect;
        }

        public Task<MapInit> InitializeMap(double initialLatitude, double initialLongitude)
        {
            // No map work happens here; the start position is only wrapped in a GoogleMapInit.
            return Task.FromResult<MapInit>(new GoogleMapInit(initialLatitude, initialLongitude));
        }

        public async Task SetMapStyle(BaseMap mapStyle)
        {
            // Styles other than satellite and topographic keep the previous map type.
            _baseMap = mapStyle switch
            {
                BaseMap.Satellite => GoogleMap.MapTypeSatellite,
                BaseMap.Topographic => GoogleMap.MapTypeTerrain,
                _ => _baseMap
            };

            // Waits until a map is attached; the type is stored first, so the latest choice is the
            // one applied.
            await _mapSetEvent.WaitAsync();

            await _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                Map.MapType = _baseMap;
            });
        }

        public void SetUserLocation(MvxCoordinates location)
        {
            // Queued and not awaited; the marker is created on its first position if a map is
            // attached.
            _dispatcher.ExecuteOnMainThreadAsync(() => _userLocationMarker.Position = new LatLng(location.Latitude, location.Longitude)).Ignore();
        }

        public void SetUserLocationEnabled(bool enabled, MvxCoordinates currentLocation = null)
        {
            _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                // Visibility is applied even when no location is given; a null currentLocation
                // keeps the last known position.
                _userLocationMarker.Visible = enabled;

                if (currentLocation != null)
                    _userLocationMarker.Position = new LatLng(currentLocation.Latitude, currentLocation.Longitude);
            })
            .Ignore();
        }

        public Task ToggleMapLayer(MapLayerAttribute layerInfo, bool visible)
        {
            // Not supported in Google Maps
            return Task.CompletedTask;
        }
        public Task PrepareForSnapshot()
        {
            // Hides every layer except the trip waypoints and the trip path, so only the trip
            // shows in the snapshot.
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _historicLayer.Visible = false;
                _pinnedLayer.Visible = false;
                _packsLayer.Visible = false;
                _userLocationMarker.Visible = false;
            });
        }

        public Task SnapshotComplete()
        {
            // Makes the hidden layers and the user marker visible again, whatever their visibility
            // was before PrepareForSnapshot.
            return _dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                _historicLayer.Visible = true;
                _pinnedLayer.Visible = true;
                _packsLayer.Visible = true;
                _userLocationMarker.Visible = true;
            });
        }
    }
}
