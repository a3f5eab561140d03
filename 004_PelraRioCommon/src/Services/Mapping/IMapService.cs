/*
 * Map facade that repeats IMapSdk's initialization, layer, location and waypoint members, and adds
 * the selected SDK and both SDK services. Callers can use the shared members or reach EsriService
 * or GMapsService directly. EnabledSdk is nullable and settable, so null is a valid selection
 * state.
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
    public interface IMapService
    {
        /// <summary>
        /// A nullable enum, so the value may be unset.
        /// </summary>
        MapSdk? EnabledSdk { get; set; }

        decimal MaxLatitude { get; }

        decimal MaxLongitude { get; }

        Task<MapInit> InitializeMap(double initialLatitude, double initialLongitude);

        /// <summary>
        /// Same signature as IMapSdk.AddToTripPath, apart from the parameter name.
        /// </summary>
        bool AddToTripPath(PathSegment currentPathSegment, double pathWidth);

        Task ToggleMapLayer(MapLayerAttribute layerInfo, bool visible);

        void SetUserLocation(MvxCoordinates location);

        void SetUserLocationEnabled(bool enabled, MvxCoordinates currentLocation = null);

        Task SetMapStyle(BaseMap mapStyle);

        Task DrawPinnedWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawHistoricalWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawTripWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawPackWaypoints(IEnumerable<IWaypointForDrawing> waypoints);

        Task DrawTripWaypoint(IWaypointForDrawing waypoint);

        void ClearTripPath();

        void ClearTripWaypoints();

        void ClearHistoricalWaypoints();

        void ClearPackWaypoints();

        Task<Rect> GetRectForPackWaypoints();

        /// <summary>
        /// Both SDK services are exposed alongside the shared members, for features that only one
        /// SDK has.
        /// </summary>
        IEsriService EsriService { get; }

        IGMapsService GMapsService { get; }
    }
}
