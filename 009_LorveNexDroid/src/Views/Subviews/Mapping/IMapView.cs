/*
 * A contract for a platform map view. It holds flags for panning and rotation, a map service and
 * its init data, and commands that the view invokes for waypoint details, gage, streamflow and
 * tide item selection, dropped waypoints and map manipulation. It also exposes a rotation event
 * and async operations for the camera, zoom, rotation, snapshots and the trip envelope.
 */
using System.Threading.Tasks;
using Android.Views;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.ViewModels.FishMode;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public interface IMapView
    {
        bool PanEnabled { get; set; }
        bool RotateEnabled { get; set; }
        IMapService MapService { get; set; }
        MapInit MapInit { get; set; }

        IMvxCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand { get; set; }
        IMvxCommand MapManipulatedCommand { get; set; }
        IMvxAsyncCommand<USGSGageLayerItem> USGSGageSelectedCommand { get; set; }
        IMvxAsyncCommand<SevenDayStreamflowLayerItem> SevenDayStreamflowItemSelectedCommand { get; set; }
        IMvxCommand<EastCoastTideStationLayerItem> EastCoastTideItemSelectedCommand { get; set; }
        IMvxCommand<MvxCoordinates> DropWaypointCommand { get; set; }
        event MapRotated MapRotated;

        /// <summary>
        /// ClaimMapResources and ReleaseMapResources are declared as a pair, next to OnPause and
        /// OnResume.
        /// </summary>
        void ClaimMapResources();
        /// <summary>
        /// Returns a bool in the same way as Android touch dispatch, where true means the event was
        /// consumed.
        /// </summary>
        bool DispatchTouchEvent(MotionEvent e);
        Task GenerateSnapshot(FishMapViewModel.GenerateTripSnapshot generateSnapshotRequest);
        void OnPause();
        void OnResume();
        void ReleaseMapResources();
        Task<bool> ResetRotation();
        Task SetCameraLocation(double latitude, double longitude, bool resetZoom);
        Task SetEnvelopeToTrip();
        void SetLegendCollectionView(LegendCollectionView legendCollectionView);
        Task SetViewpointAsync(FishMapViewModel.SetViewpointAction setViewpointAction);
        Task ResetZoomAsync();
    }
}
