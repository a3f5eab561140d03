/*
 * Implements IMapView on the Google Maps SDK view. Initialize requests the map asynchronously, and
 * OnMapReady completes _mapTcs, which _map hands to every awaiting operation. OnMapReady also sets
 * gestures and listeners and gives the map to the GMapsServiceDroid behind MapService. Marker
 * taps, long presses, sustained drags and camera moves become view-model commands or MapRotated
 * events. Camera moves go through AnimateCamera, which waits for the map and for OnLayout, then
 * serialises animations behind one lock. A deque of cancellation tokens there lets interrupting
 * requests cancel queued interruptible ones.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Helpers;
using LorveNex.Droid.Mapping;
using LorveNex.Droid.Mapping.GMaps;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using Nito.AsyncEx;
using Nito.AsyncEx.Synchronous;
using Nito.Collections;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Android.Gms.Maps.GoogleMap;
using static PelraRio.Common.Services.Mapping.IMapService;
using static PelraRio.Common.ViewModels.FishMode.FishMapViewModel;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Task = System.Threading.Tasks.Task;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public class GoogleMapView : MapView, IMapView, IOnMapReadyCallback, IOnMarkerClickListener, IOnMapLongClickListener, IOnCameraMoveListener
    {
        /// <summary>
        /// Null until Initialize runs, so Initialize must precede any member that awaits _map.
        /// </summary>
        private AsyncLazy<GoogleMap> _map;
        /// <summary>
        /// Completed once by OnMapReady; code that must not wait checks whether it ran to completion
        /// instead of awaiting.
        /// </summary>
        private TaskCompletionSource<GoogleMap> _mapTcs = new TaskCompletionSource<GoogleMap>();
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the field initialises, so the container
        /// must be set up before any constructor runs.
        /// </summary>
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
        private const int _animationDurationMs = 200;
        /// <summary>
        /// Becomes true after the first camera animation finishes (CameraCallback.OnFinish). Until
        /// then, SetCameraLocation forces DefaultZoom.
        /// </summary>
        public bool CameraSet = false;

        private bool _panEnabled = true;
        private bool _rotateEnabled = true;

        /// <summary>
        /// Prevents a second GetMapAsync request and the replacement of _map.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Allows only one camera animation to run or be requested from the SDK at a time.
        /// </summary>
        private readonly AsyncLock _animateCameraLock = new AsyncLock();
        /// <summary>
        /// Holds a token for each pending or running camera request in arrival order. A null entry
        /// stands for a request that cannot be interrupted.
        /// </summary>
        private readonly Deque<CancellationTokenSource> _ctsDeque = new Deque<CancellationTokenSource>();
        private readonly AsyncLock _ctsDequeLock = new AsyncLock();
        /// <summary>
        /// Set by OnLayout and never reset, so after the first layout every camera wait passes
        /// immediately.
        /// </summary>
        private readonly AsyncManualResetEvent _layoutEvent = new AsyncManualResetEvent(false);

        public const float DefaultZoom = 19;

        #region Constructors

        protected GoogleMapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public GoogleMapView(Context context) : base(context) { }
        public GoogleMapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GoogleMapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        public GoogleMapView(Context context, GoogleMapOptions options) : base(context, options) { }

        #endregion

        #region External

        public GoogleMapViewLayoutListener GetLayoutListener()
        {
            return new GoogleMapViewLayoutListener(this);
        }

        #endregion

        #region IMapView

        private LorveNex.Droid.Mapping.GMaps.GMapsServiceDroid _gmapsService;
        private IMapService _mapService;
        public IMapService MapService
        {
            get => _mapService;
            set
            {
                // if they're explicitly setting mapService to null, then we're cleaning house
                // if there's lingering map references by some weird chance, we can clear it out now
                if (value == null && _gmapsService != null)
                {
                    _gmapsService.Map = null;
                }

                _mapService = value;

                // if null map service, then probably disposing
                if ((_mapService?.GMapsService as LorveNex.Droid.Mapping.GMaps.GMapsServiceDroid) is LorveNex.Droid.Mapping.GMaps.GMapsServiceDroid gmapsService)
                {
                    _gmapsService = gmapsService;

                    // The status is checked instead of awaited so the setter never blocks. If the
                    // map is not ready yet, OnMapReady assigns it later through _gmapsService.
                    if (_mapTcs.Task.Status == TaskStatus.RanToCompletion)
                    {
                        gmapsService.Map = _mapTcs.Task.Result;
                    }
                    else
                    {
                        gmapsService.Map = null;
                    }
                }
            }
        }

        private PelraRio.Common.Services.Mapping.GoogleMapInit _mapInit;
        public PelraRio.Common.Services.Mapping.MapInit MapInit
        {
            get => _mapInit;
            set
            {
                // Values that are not GoogleMapInit are ignored, and the previous value is kept.
                if (value is GoogleMapInit mapInit)
                    _mapInit = mapInit;
            }
        }

        public IMvxCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand { get; set; }
        public IMvxCommand MapManipulatedCommand { get; set; }
        public IMvxAsyncCommand<USGSGageLayerItem> USGSGageSelectedCommand { get; set; }
        public IMvxAsyncCommand<SevenDayStreamflowLayerItem> SevenDayStreamflowItemSelectedCommand { get; set; }
        public IMvxCommand<EastCoastTideStationLayerItem> EastCoastTideItemSelectedCommand { get; set; }
        public IMvxCommand<MvxCoordinates> DropWaypointCommand { get; set; }

        public bool PanEnabled
        {
            get => _panEnabled;
            set
            {
                _panEnabled = value;
                // The flag is stored at once; the gesture setting is applied without awaiting,
                // once the map is available.
                SetPanEnabled(value).Ignore();
            }
        }

        private async Task SetPanEnabled(bool enable)
        {
            var map = await _map;
            map.UiSettings.ScrollGesturesEnabled = enable;
        }

        public bool RotateEnabled
        {
            get => _rotateEnabled;
            set
            {
                _rotateEnabled = value;
                SetRotateEnabled(value).Ignore();
            }
        }

        private async Task SetRotateEnabled(bool enable)
        {
            var map = await _map;
            map.UiSettings.RotateGesturesEnabled = enable;
        }

        public event MapRotated MapRotated;

        #region Lifecycle

        /// <summary>
        /// Re-attaches the ready map after ReleaseMapResources. Does nothing when there is no
        /// service or the map is not ready yet.
        /// </summary>
        public void ClaimMapResources()
        {
            if (_gmapsService == null)
                return;

            if (_mapTcs.Task.Status == TaskStatus.RanToCompletion)
            {
                _gmapsService.Map = _mapTcs.Task.Result;
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Only Move events more than 250 ms after touch-down count as manipulation, so a flick
            // that ends sooner sends no command. Every event still reaches the base view.
            if (e.Action == MotionEventActions.Move && e.EventTime - e.DownTime > 250)
            {
                // a sustained drag tells the view model that the map is being manipulated
                if (MapManipulatedCommand?.CanExecute() ?? false)
                    MapManipulatedCommand.Execute();
            }

            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// All gestures are turned off on the main thread before the snapshot and are not turned
        /// back on here.
        /// </summary>
        public async Task GenerateSnapshot(FishMapViewModel.GenerateTripSnapshot generateSnapshotRequest)
        {
            var callback = new SnapshotCallback();
            await _dispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                await SetUserInteractionEnabled(false);
                var map = await _map;
                map.Snapshot(callback);
            }, true);

            // Awaited outside the main-thread block, which leaves the main thread free for the SDK
            // to deliver the snapshot.
            var bitmap = await callback.Task;
            byte[] data;
            using (var stream = new MemoryStream())
            {
                // JPEG at quality 92; the bitmap is recycled right after compression and cannot be
                // used again.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 92, stream);
                data = stream.ToArray();
                bitmap.Recycle();
            }

            generateSnapshotRequest.TripSnapshotJpegDataCallback(data);
        }

        /// <summary>
        /// Enabling applies this fixed set (zoom, scroll and rotate on, tilt off) regardless of
        /// PanEnabled or RotateEnabled.
        /// </summary>
        private async Task SetUserInteractionEnabled(bool enable)
        {
            var map = await _map;
            if (!enable)
            {
                map.UiSettings.SetAllGesturesEnabled(false);
            }
            else
            {
                map.UiSettings.ZoomGesturesEnabled = true;
                map.UiSettings.ScrollGesturesEnabled = true;
                map.UiSettings.RotateGesturesEnabled = true;
                map.UiSettings.TiltGesturesEnabled = false;
            }
        }

        /// <summary>
        /// Only detaches the map from the service; _mapTcs keeps it, so ClaimMapResources can
        /// re-attach it.
        /// </summary>
        public void ReleaseMapResources()
        {
            if (_gmapsService == null)
                return;
            _gmapsService.Map = null;
        }

        #endregion

        #region Camera Actions

        /// <summary>
        /// resetZoom true animates to zoom 19. False passes null, which keeps the current zoom
        /// unless no camera move has finished yet.
        /// </summary>
        public Task SetCameraLocation(double latitude, double longitude, bool resetZoom)
            => SetCameraLocation(latitude, longitude, resetZoom ? DefaultZoom : (float?)null);

        #endregion

        #region Map Overlay

        public void SetLegendCollectionView(LegendCollectionView legendCollectionView)
        {
            // nothing to do in google maps, because they don't label geometries
        }

        #endregion

        #endregion

        #region Implementation

        /// <summary>
        /// Safe to call repeatedly. GetMapAsync(this) leads to the SDK calling OnMapReady, which
        /// completes the task that _map wraps.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
                return;
            _initialized = true;

            _map = new AsyncLazy<GoogleMap>(acq, AsyncLazyFlags.RetryOnFailure);
            GetMapAsync(this);
        }

        /// <summary>
        /// The lazy factory just returns the completion source's task, so _map resolves when
        /// OnMapReady runs.
        /// </summary>
        private Task<GoogleMap> acq()
            => _mapTcs.Task;

        public void OnMapReady(GoogleMap googleMap)
        {
            // TrySetResult keeps the first map if OnMapReady runs again, though the rest of the
            // setup still runs on each call.
            _mapTcs.TrySetResult(googleMap);

            SetUserInteractionEnabled(true).Ignore();

            googleMap.UiSettings.CompassEnabled = false;
            googleMap.UiSettings.MyLocationButtonEnabled = false;
            googleMap.UiSettings.IndoorLevelPickerEnabled = false;

            googleMap.SetOnMarkerClickListener(this);
            googleMap.SetOnMapLongClickListener(this);
            googleMap.SetOnCameraMoveListener(this);

            if (_gmapsService != null)
            {
                _gmapsService.Map = googleMap;
            }
        }

        /// <summary>
        /// Returning true consumes the click, so the SDK's default marker handling does not run.
        /// Markers with no WaypointTag, or a tag without an Id, are swallowed without a command.
        /// </summary>
        public bool OnMarkerClick(Marker marker)
        {
            // in maps, a missing tag means it's the trip path marker or drop point, which we want to ignore
            if ((!(marker.Tag is WaypointTag waypointTag)) || (!waypointTag.Id.HasValue))
                return true;

            var mvxLocation = new MvxGeoLocation()
            {
                Coordinates = new MvxCoordinates()
                {
                    Latitude = waypointTag.Position.Latitude,
                    Longitude = waypointTag.Position.Longitude,
                },
            };

            var commandParameter = new WaypointDetailsCommandParameter(waypointTag.Id.Value, waypointTag.WaypointType, mvxLocation);
            if (WaypointDetailsCommand?.CanExecute(commandParameter) ?? false)
                WaypointDetailsCommand.Execute(commandParameter);

            return true;
        }

        public void OnMapLongClick(LatLng point)
        {
            var coordinates = new MvxCoordinates()
            {
                Latitude = point.Latitude,
                Longitude = point.Longitude,
            };

            if (DropWaypointCommand?.CanExecute(coordinates) ?? false)
                DropWaypointCommand.Execute(coordinates);
        }

        public void OnCameraMove()
        {
            // The bearing is negated: a camera bearing of 30 degrees is reported as -30. Result is
            // available because this listener is only registered after the task completes.
            MapRotated?.Invoke(-_mapTcs.Task.Result.CameraPosition.Bearing);
        }

        /// <summary>
        /// Runs on the main thread and does nothing when there is no service or no trip rect.
        /// </summary>
        public Task SetEnvelopeToTrip()
        {
            return _dispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                // GmapsService is the main repository of GMaps jargon, which is important
                // to abstract away from the VM/Common project, including the required translation 
                // between normal coordinates system and the GMapCoordinates
                if (_gmapsService == null)
                    return;

                // rect contains S/W/N/E boundaries, which we'll use to build the gmaps LatLngBounds
                var tripRect = _gmapsService.GetRectForTrip();
                if (tripRect == null)
                    return;

                await AnimateCameraToRect(tripRect);
            }, true);
        }

        /// <summary>
        /// Interrupts queued interruptible animations but cannot itself be interrupted.
        /// </summary>
        public Task SetViewpointAsync(SetViewpointAction setViewpointAction)
        {
            return AnimateCameraToRect(setViewpointAction.Rect);
        }

        private Task SetCameraLocation(double latitude, double longitude, float? zoomLevel = null)
        {
            var coord = new Android.Gms.Maps.Model.LatLng(latitude, longitude);
            // Before any animation has finished, a null zoom becomes DefaultZoom, so the first
            // positioning always zooms to 19.
            if (!CameraSet)
                zoomLevel ??= DefaultZoom;

            return AnimateCamera(map =>
            {
                System.Console.WriteLine($"mapviewlog: setting camera location lat: {latitude}, long: {longitude}, zoom: {zoomLevel}");
                return zoomLevel.HasValue
                    ? CameraUpdateFactory.NewLatLngZoom(coord, zoomLevel.Value)
                    : CameraUpdateFactory.NewLatLng(coord);
            }, true, true);
        }

        public async Task ResetZoomAsync()
        {
            var map = await _map;
            var update = CameraUpdateFactory.ZoomTo(DefaultZoom);

            System.Console.WriteLine($"mapviewlog: resetting zoom");
            // Neither interrupting nor interruptible, so it waits behind any current animation.
            await AnimateCamera(_ => CameraUpdateFactory.ZoomTo(DefaultZoom), false, false);
        }

        public async Task<bool> ResetRotation()
        {
            System.Console.WriteLine($"GMV: ResetRotation");
            // Rebuilt from the current camera position with bearing 0, keeping the target and
            // zoom. Returns true only if the SDK reports the animation finished.
            return await AnimateCamera(map =>
            {
                var position = map.CameraPosition;
                position.Bearing = 0;
                System.Console.WriteLine($"mapviewlog: resetting rotation");
                return CameraUpdateFactory.NewCameraPosition(position);
            }, false, false);
        }

        private async Task AnimateCameraToRect(PelraRio.Common.Services.Mapping.Rect rect)
        {
            var bounds = new LatLngBounds(
                new LatLng(rect.SouthLat, rect.WestLong),
                new LatLng(rect.NorthLat, rect.EastLong)
            );
            System.Console.WriteLine($"GMV: AnimateCameraToRect");
            await AnimateCamera(map =>
            {
                System.Console.WriteLine($"mapviewlog: setting new lat lng bounds ({bounds}");
                // The bounds are fitted to the view's Width and Height with 80 pixels of padding.
                // This is why AnimateCamera waits for layout before animating.
                return CameraUpdateFactory.NewLatLngBounds(bounds, Width, Height, 80);
            }, true, false);
        }

        // we need to ensure that we can only move the camera on one thread while a current animation is occurring
        // we use a normal lock for synchronization, and a deque to handle cancellation tokens for any interrupt animation events 
        private async Task<bool> AnimateCamera(Func<GoogleMap, CameraUpdate> getCameraUpdate, bool interrupt, bool interruptible)
        {
            var map = await _map;

            // await layout first, so we don't animate to a default size
            await _layoutEvent.WaitAsync();

            // create a token to cancel the request if the view model needs to override our animating
            CancellationTokenSource myCts = interruptible ? new CancellationTokenSource() : null;

            // by calling for cancellation before blocking, we can interrupt long blocking animation requests
            // 1. if (interrupt) call for cancel on all stacked tokens
            // 2. push onto deque
            // 3. acquire lock

            using (await _ctsDequeLock.LockAsync())
            {
                // Example: with deque [A, null, C], an interrupting D cancels and removes C, stops
                // at the null entry, then adds itself, leaving [A, null, D].
                if (interrupt)
                {
                    // a non-interruptible request (null token) at the back stops the cancelling
                    while (_ctsDeque.Any())
                    {
                        if (_ctsDeque.Last() == null)
                            break;

                        var cts = _ctsDeque.RemoveFromBack();
                        cts.Cancel();
                    }
                }

                _ctsDeque.AddToBack(myCts);
            }

            IDisposable lockDisposer = null;
            try
            {
                // not using the using pattern, because the lock may be cancelled while waiting on it
                lockDisposer = myCts == null
                    ? await _animateCameraLock.LockAsync()
                    : await _animateCameraLock.LockAsync(myCts.Token);

                var callback = new CameraCallback(this);

                await _dispatcher.ExecuteOnMainThreadAsync(() =>
                {
                    // The update is built on the main thread from the live map. A null update
                    // cancels this request's own token, so the wait below ends in cancellation and
                    // the call returns false.
                    var update = getCameraUpdate(map);

                    // first cancel, then check if we should send update (we can cancel even if we want to send anyway)
                    if (update == null)
                    {
                        myCts ??= new CancellationTokenSource();
                        myCts.Cancel();
                    }
                    else
                        map.AnimateCamera(update, _animationDurationMs, callback);

                    return;
                }, true);

                // didAnimate is false when the SDK cancels the animation, because CameraCallback
                // then reports false instead of throwing.
                var didAnimate = await (myCts == null ? callback.Task : callback.Task.WaitAsync(myCts.Token));

                using (await _ctsDequeLock.LockAsync())
                {
                    // a cancelled request has already been removed from the deque by the interrupting request
                    if (myCts?.IsCancellationRequested != true)
                    {
                        _ctsDeque.RemoveFromFront();
                    }

                    return didAnimate;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Releases the animation lock only if it was actually acquired.
                lockDisposer?.Dispose();
            }
        }

        /// <summary>
        /// Completes with true when an animation finishes and marks CameraSet. On cancel it
        /// completes with false unless throwOnCancel is set, which its only construction here
        /// leaves off.
        /// </summary>
        private class CameraCallback : Java.Lang.Object, GoogleMap.ICancelableCallback
        {
            private readonly GoogleMapView _owner;
            private bool _throwOnCancel;

            public Task<bool> Task => _tcs.Task;
            private TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();

            public CameraCallback(GoogleMapView owner, bool throwOnCancel = false)
            {
                _owner = owner;
                _throwOnCancel = throwOnCancel;
            }
            public void OnCancel()
            {
                if (_throwOnCancel)
                {
                    _tcs.TrySetCanceled();
                }
                else
                {
                    _tcs.TrySetResult(false);
                }
            }

            public void OnFinish()
            {
                _owner.CameraSet = true;
                _tcs.TrySetResult(true);
            }
        }

        /// <summary>
        /// Bridges the SDK's snapshot callback to a Task for GenerateSnapshot.
        /// </summary>
        private class SnapshotCallback : Java.Lang.Object, GoogleMap.ISnapshotReadyCallback
        {
            public Task<Bitmap> Task => _tcs.Task;

            public void OnSnapshotReady(Bitmap snapshot)
            {
                _tcs.TrySetResult(snapshot);
            }

            private TaskCompletionSource<Bitmap> _tcs = new TaskCompletionSource<Bitmap>();
        }

        public void OnLayout()
        {
            // Releases every waiting and future AnimateCamera call; nothing resets it.
            _layoutEvent.Set();
        }

        /// <summary>
        /// The interface lifecycle calls forward to MapView's own OnPause and OnResume.
        /// </summary>
        void IMapView.OnPause() => OnPause();
        void IMapView.OnResume() => OnResume();

        #endregion
    }
}
