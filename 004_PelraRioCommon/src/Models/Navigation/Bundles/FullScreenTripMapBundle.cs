using System.Collections.Generic;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Services.Mapping;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the FullScreenMap View
    /// </summary>
    public class FullScreenTripMapBundle
    {
        /// <summary>
        /// The map service is passed in rather than resolved, so the full-screen map uses the
        /// caller's existing instance.
        /// </summary>
        public IMapService MapService { get; private set; }
        /// <summary>
        /// Refer to <see cref=" MapInit"/>
        /// </summary>
        public MapInit MapInit { get; private set; }
        ///  Refer to <see cref="PelraRio.Domain.Trip"/>
        public Trip Trip { get; private set; }
        /// <summary>
        /// Refer to <see cref="IWaypointForDrawing"/>
        /// </summary>
        public IEnumerable<IWaypointForDrawing> Waypoints { get; private set; }
        /// <summary>
        /// Refer to <see cref="PathPoint"/>
        /// </summary>
        public IEnumerable<PathPoint> TripPathPoints { get; private set; }
        /// <summary>
        /// Whether or not the replay should be started upon
        /// map load 
        /// </summary>
        public bool AutoStartReplay { get; private set; }
        /// <summary>
        /// If the map failed to load, this will trigger an alert to pop up
        /// </summary>
        public bool MapFailedToLoad { get; private set; }
        /// <summary>
        /// Whether or not we should show a prompt triggering the ability
        /// to add makers to this map.
        /// </summary>
        public bool ShowAddWaypointPrompt { get; private set; }

        /// <summary>
        /// Sequences are kept as given. MapFailedToLoad makes the screen show an alert, and
        /// AutoStartReplay starts playback as soon as the map has loaded.
        /// </summary>
        public FullScreenTripMapBundle(IMapService mapService, MapInit mapInit, Trip trip, IEnumerable<IWaypointForDrawing> waypoints, IEnumerable<PathPoint> pathPoints, bool autoStartReplay, bool mapFailedToLoad, bool showAddWaypointPrompt)
        {
            MapService = mapService;
            MapInit = mapInit;
            Trip = trip;
            Waypoints = waypoints;
            TripPathPoints = pathPoints;
            AutoStartReplay = autoStartReplay;
            MapFailedToLoad = mapFailedToLoad;
            ShowAddWaypointPrompt = showAddWaypointPrompt;
        }
    }
}
