/*
 * Common map contract that IEsriService extends. It covers initializing the map at a starting
 * coordinate, appending trip path segments, toggling layers, and setting the base map style. It
 * also covers showing the user location, drawing or clearing the pinned, historical, trip and pack
 * waypoint sets, and getting a bounding rect for pack waypoints. MapRotated is a delegate that
 * takes a rotation in degrees.
 */
using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Esri;
using PelraRio.Domain;
using MvvmCross.Plugin.Location;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Mapping
{
    public interface IMapSdk
    {
        decimal MaxLatitude { get; }

        decimal MaxLongitude { get; }

        Task<MapInit> InitializeMap(double initialLatitude, double initialLongitude);

        /// <summary>
        /// The bool return reports the result of adding the segment back to the caller.
        /// </summary>
        bool AddToTripPath(PathSegment newPathSegment, double pathWidth);

        Task ToggleMapLayer(MapLayerAttribute layerInfo, bool visible);

        void SetUserLocation(MvxCoordinates location);

        /// <summary>
        /// currentLocation is optional and defaults to null.
        /// </summary>
        void SetUserLocationEnabled(bool enabled, MvxCoordinates currentLocation = null);

        Task SetMapStyle(BaseMap mapStyle);

        Task DrawPinnedWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawHistoricalWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawTripWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawPackWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        /// <summary>
        /// Draws one trip waypoint, unlike DrawTripWaypoints, which takes a whole set.
        /// </summary>
        Task DrawTripWaypoint(IWaypointForDrawing waypoint);

        void ClearTripPath();

        void ClearTripWaypoints();

        void ClearHistoricalWaypoints();

        void ClearPackWaypoints();

        Task<Rect> GetRectForPackWaypoints();
    }

    public delegate void MapRotated(double degrees);
}
