/*
 * Esri-specific extension of IMapSdk. Beyond the shared drawing members, it exposes the ArcGIS
 * streamflow and tide layers, the graphics overlays for historical, pack, pinned and trip
 * waypoints, legends, and events that start and stop time animation.
 */
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Mapping.Tools;
using PelraRio.Common.Services.Mapping;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Esri
{
    public interface IEsriService : IMapSdk
    {
        /// <summary>
        /// Carries the time-aware item to animate, while StopAnimatingTime carries no payload.
        /// </summary>
        event EventHandler<global::Esri.ArcGISRuntime.ITimeAware> StartAnimatingTime;

        event EventHandler StopAnimatingTime;

        MvxObservableCollection<LegendForLayer> Legends { get; }

        Layer SevenDayStreamflowLayer { get; }

        Layer EastCoastTideStations { get; }

        GraphicsOverlay HistoricalWaypointsOverlay { get; }

        GraphicsOverlay PackWaypointsOverlay { get; }

        GraphicsOverlay PinnedWaypointsOverlay { get; }

        GraphicsOverlay TripWaypointsOverlay { get; }

        void SnapshotComplete();

        /// <summary>
        /// PrepareForSnapshot and SnapshotComplete form a pair around taking a map snapshot.
        /// </summary>
        void PrepareForSnapshot();

        Task<Rect> GetRectForTrip();

        GraphicsOverlayCollection GraphicsOverlays { get; }
    }
}
