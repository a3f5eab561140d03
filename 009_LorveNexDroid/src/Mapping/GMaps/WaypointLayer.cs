/*
 * Draws a set of waypoints as Google Maps markers and keeps the waypoint data separate from the
 * markers, so the layer survives its map being detached or swapped. Waypoints with an id are kept
 * in a dictionary and updated in place by id; waypoints without one sit in a list and are always
 * drawn as new markers. Markers exist only while a map is attached: setting Map removes them all
 * and, for a non-null map, redraws every stored waypoint. Each marker's icon and anchor come from
 * a fixed table keyed by waypoint type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using PelraRio.Common.Services.Mapping;
using PelraRio.Domain;
using Java.Lang;

namespace LorveNex.Droid.Mapping.GMaps
{
    public class WaypointLayer
    {
        /// <summary>
        /// Anchors are fractions of the icon: (0.5, 1.0) puts the bottom centre of a pin on the
        /// coordinate, and (0.5, 0.5) centres a round mark on it.
        /// </summary>
        private static readonly (float horizontal, float vertical) _bottomMiddle = (0.5f, 1.0f);
        private static readonly (float horizontal, float vertical) _center = (0.5f, 0.5f);


        /// <summary>
        /// Icon and anchor for each waypoint type; drawing a waypoint whose type is missing from
        /// this table throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<WaypointType, (BitmapDescriptor icon, (float horizontal, float vertical) anchorPoint)> _icons =
            new Dictionary<WaypointType, (BitmapDescriptor icon, (float horizontal, float vertical) anchorPoint)>
            {
                [WaypointType.BoatLaunch] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_boat_launch), _bottomMiddle),
                [WaypointType.Camping] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_camping_sites), _bottomMiddle),
                [WaypointType.Clinic] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_clinic), _bottomMiddle),
                [WaypointType.FishCleaning] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_fish_cleaning), _bottomMiddle),
                [WaypointType.GeneralCatch] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.mark_near), _center),
                [WaypointType.GeneralFishing] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.mark_far), _center),
                [WaypointType.Gabion] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.mark_structure_manmade), _bottomMiddle),
                [WaypointType.Harbour] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_harbour), _bottomMiddle),
                [WaypointType.Hospital] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_hospital), _bottomMiddle),
                [WaypointType.Marina] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_marina), _bottomMiddle),
                [WaypointType.Pontoon] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_pontoon), _bottomMiddle),
                [WaypointType.Pier] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_pier), _bottomMiddle),
                [WaypointType.Jetty] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_jetty), _bottomMiddle),
                [WaypointType.RockWall] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_rock_wall), _bottomMiddle),
                [WaypointType.House] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_house), _bottomMiddle),
                [WaypointType.Building] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_building), _bottomMiddle),
                [WaypointType.Marsh] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.water_marsh), _bottomMiddle),

                [WaypointType.BlockingLure] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_blocking_lure), _bottomMiddle),
                [WaypointType.StillFishing] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_still_fishing), _bottomMiddle), 
                [WaypointType.Buoy] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_buoy), _bottomMiddle),
                [WaypointType.Chairs] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_chairs), _bottomMiddle),
                [WaypointType.Boat] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_boat), _bottomMiddle),
                [WaypointType.SeaBirds] = (BitmapDescriptorFactory.FromResource(Resource.Drawable.pack_waypoint_bird), _bottomMiddle),
            };

        /// <summary>
        /// Holds the latest data for each id; a later waypoint with the same id replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<int, WaypointTag> _waypointsById = new Dictionary<int, WaypointTag>();
        public IEnumerable<WaypointTag> AllWaypoints => _waypointsById.Values.Concat(_waypointsWithoutIds);

        private IEnumerable<Marker> _allMarkers => _markersById.Values.Concat(_markersWithoutIds);

        /// <summary>
        /// These markers mirror the two waypoint collections, one marker per id and one per id-less
        /// waypoint, while a map is attached.
        /// </summary>
        private readonly Dictionary<int, Marker> _markersById = new Dictionary<int, Marker>();

        private readonly List<WaypointTag> _waypointsWithoutIds = new List<WaypointTag>();

        private readonly List<Marker> _markersWithoutIds = new List<Marker>();

        private bool _visible;

        /// <summary>
        /// Changes every current marker; with no map there are no markers, so only the value is
        /// stored.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                if (Map != null)
                    foreach (var marker in _allMarkers)
                        marker.Visible = value;
            }
        }

        private GoogleMap _map;

        public GoogleMap Map
        {
            get => _map;
            set
            {
                _map = value;
                // Detaching removes all markers but keeps the waypoint data for the next map.
                if (value == null)
                {
                    foreach (var marker in _allMarkers)
                        marker.Remove();
                    _markersById.Clear();
                    _markersWithoutIds.Clear();
                }
                else
                {
                    // Old markers belong to the previous map, so they are removed before every
                    // stored waypoint is drawn again on the new one.
                    foreach (var marker in _allMarkers)
                        marker.Remove();
                    _markersById.Clear();
                    _markersWithoutIds.Clear();
                    // Copied to a list because _waypointsWithoutIds is cleared here and
                    // DrawWaypoint adds the id-less waypoints back to it.
                    var waypoints = _waypointsById.Values.Concat(_waypointsWithoutIds).ToList();
                    _waypointsWithoutIds.Clear();
                    foreach (var waypoint in waypoints)
                        DrawWaypoint(waypoint);
                }
            }
        }

        /// <summary>
        /// Drops all waypoint data and markers; with no map attached, the marker collections are
        /// already empty.
        /// </summary>
        public void Clear()
        {
            _waypointsById.Clear();
            _waypointsWithoutIds.Clear();
            if (Map != null)
                foreach (var marker in _allMarkers)
                    marker.Remove();
            _markersWithoutIds.Clear();
            _markersById.Clear();
        }

        public void SetWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
        {
            // Waypoints without ids cannot be matched to earlier ones, so all of them are removed
            // and redrawn from the new set.
            foreach (var wpWithoutId in _markersWithoutIds)
                wpWithoutId.Remove();
            _markersWithoutIds.Clear();
            _waypointsWithoutIds.Clear();

            // Waypoints with ids are added or updated here; for example, with ids {1, 2} held and
            // a new set with ids {2, 3}, the marker for id 2 is updated, id 3 gets a new marker
            // and id 1 is removed below.
            foreach (var waypoint in waypoints)
                DrawWaypoint(new WaypointTag(waypoint));

            var waypointIds =
                new HashSet<int>(waypoints.Where(w => w.Id.HasValue).Select(w => w.Id.Value));

            // ToList copies the stale entries first, because the dictionary is modified inside the
            // loop.
            foreach (var kvp in _waypointsById.Where(kvp => !waypointIds.Contains(kvp.Key)).ToList())
            {
                _waypointsById.Remove(kvp.Key);
                // With no map attached there is no marker to remove, only the data.
                if (!_markersById.ContainsKey(kvp.Key))
                    continue;
                _markersById[kvp.Key].Remove();
                _markersById.Remove(kvp.Key);
            }
        }

        /// <summary>
        /// Adds or updates by id, or appends when the waypoint has no id; other waypoints stay in
        /// place.
        /// </summary>
        public void AddWaypoint(IWaypointForDrawing waypoint)
        {
            DrawWaypoint(new WaypointTag(waypoint));
        }

        private void DrawWaypoint(WaypointTag waypoint)
        {
            // The data is stored before the map check, so a waypoint drawn without a map appears
            // once one is attached.
            if (waypoint.Id.HasValue)
            {
                var waypointId = waypoint.Id.Value;

                // Update our reference to this waypoint
                _waypointsById[waypointId] = waypoint;

                if (Map == null)
                    return;

                if (_markersById.ContainsKey(waypointId))
                {
                    // There's already a marker for this waypoint, just update it
                    var existingMarker = _markersById[waypointId];
                    // Updating in place keeps the same marker object for this id.
                    UpdateMarker(existingMarker, waypoint);
                }
                else
                {
                    // We don't have a marker for this one, so create it 
                    var markerOptions = OptionsForWaypoint(waypoint);
                    var markerWithId = Map.AddMarker(markerOptions);
                    markerWithId.Tag = waypoint;
                    _markersById[waypointId] = markerWithId;
                }
            }
            else
            {
                // Add this waypoint temporarily
                _waypointsWithoutIds.Add(waypoint);

                if (Map == null)
                    return;

                var markerOptions = OptionsForWaypoint(waypoint);
                var markerWithoutId = Map.AddMarker(markerOptions);
                _markersWithoutIds.Add(markerWithoutId);
                // The options already set position, icon and anchor, so this call mainly attaches
                // the tag.
                UpdateMarker(markerWithoutId, waypoint);
            }
        }

        private static void UpdateMarker(Marker marker, WaypointTag tag)
        {
            marker.Position = tag.Position;
            var (icon, (xAxis, yAxis)) = _icons[tag.WaypointType];
            marker.SetIcon(icon);
            marker.SetAnchor(xAxis, yAxis);
            marker.Tag = tag;
        }

        private static MarkerOptions OptionsForWaypoint(WaypointTag tag)
        {
            var pin = new MarkerOptions();
            pin.SetPosition(tag.Position);
            var (icon, (xOffset, yOffset)) = _icons[tag.WaypointType];
            pin.SetIcon(icon);
            pin.Anchor(xOffset, yOffset);
            return pin;
        }

        public LatLngBounds GetBounds()
        {
            // Null when the layer holds no waypoints, because the bounds builder needs at least
            // one point.
            if (AllWaypoints == null || !AllWaypoints.Any())
                return null;

            var bounds = new LatLngBounds.Builder();
            foreach (var waypoint in AllWaypoints)
                bounds.Include(waypoint.Position);
            return bounds.Build();
        }
    }
}
