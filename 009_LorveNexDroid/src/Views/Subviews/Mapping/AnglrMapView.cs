/*
 * A FrameLayout that hosts one of two map implementations, an Esri view or a Google view, picked
 * at runtime through EnabledSdk. It forwards bindings, gestures and lifecycle calls to whichever
 * child is active. Each bindable property is kept in a field and also pushed to the live child, so
 * Reinitialize can copy every value onto a newly built child. Two async reset events gate the
 * work: building the Google child waits for a non-null MapInit, and the camera and viewpoint
 * methods wait until a child has been fully set up. A companion listener calls the Google view's
 * OnLayout once that view has a nonzero size, then unregisters itself.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Mapping;
using Nito.Collections;
using System.Threading.Tasks;
using PelraRio.Common.Models.Navigation;
using static PelraRio.Common.ViewModels.FishMode.FishMapViewModel;

using PelraRio.Common.Models.Mapping.EsriLayerItems;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using PelraRio.Common.Models.CommandParameters;
using Nito.AsyncEx;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public class AnglrMapView : FrameLayout
    {
        #region private vars
        /// <summary>
        /// Starts at the enum's default value; only Esri and Google map to a child view.
        /// </summary>
        private MapSdk _enabledSdk;

        private EsriMapView _esriMapView;
        private GoogleMapView _googleMapView;
        private bool _initialized;
        /// <summary>
        /// Unset until Reinitialize finishes, and reset again during an SDK swap, so the awaiting
        /// methods below block while no configured child exists.
        /// </summary>
        private AsyncManualResetEvent _initializedEvent = new AsyncManualResetEvent();

        private IMapService _mapService;
        private MapInit _mapInit;
        /// <summary>
        /// Set only while MapInit is non-null; the Google branch of Reinitialize awaits it.
        /// </summary>
        private AsyncManualResetEvent _mapInitSet = new AsyncManualResetEvent();
        private IMvxCommand<WaypointDetailsCommandParameter> _waypointDetailsCommand;
        private IMvxCommand _mapManipulatedCommand;
        private IMvxAsyncCommand<USGSGageLayerItem> _usgsGageSelectedCommand;
        private IMvxAsyncCommand<SevenDayStreamflowLayerItem> _sevenDayStreamflowItemSelectedCommand;
        private IMvxCommand<EastCoastTideStationLayerItem> _eastCoastTideItemSelectedCommand;
        private IMvxCommand<MvxCoordinates> _dropWaypointCommand;

        /// <summary>
        /// Kept so a child created later still receives the legend, even if the legend was set
        /// first.
        /// </summary>
        private LegendCollectionView _legendCollectionView;
        private bool _panEnabled;
        private bool _rotateEnabled;
        #endregion

        #region public variables
        public MapSdk EnabledSdk
        {
            get
            {
                return _enabledSdk;
            }
            set
            {
                // Reinitialize runs synchronously up to its first await, so _enabledSdk already
                // holds the new value when the setter returns. For Google, though, the child field
                // stays null until MapInit is available.
                Reinitialize(value).Ignore();
            }
        }

        /// <summary>
        /// Returns null while the chosen SDK's child is not built, for example during the Google
        /// MapInit wait. In that case the forwarding setters only update their cached fields.
        /// </summary>
        private IMapView _enabledMapView
        {
            get
            {
                return _enabledSdk switch
                {
                    MapSdk.Esri => _esriMapView,
                    MapSdk.Google => _googleMapView,
                    _ => null,
                };
            }
        }
        #endregion

        #region constructors
        public AnglrMapView(Context context) : base(context) { }

        public AnglrMapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AnglrMapView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AnglrMapView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected AnglrMapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        #endregion

        /// <summary>
        /// Tears down the current child if there is one, builds the child for mapSdk, copies every
        /// cached binding onto it, and only then signals _initializedEvent.
        /// </summary>
        private async Task Reinitialize(MapSdk mapSdk)
        {
            // Switching to the SDK that is already live does nothing. The first call always
            // proceeds, even when mapSdk equals the default value.
            if (_initialized && _enabledSdk == mapSdk)
                return;

            if (_initialized && _enabledMapView != null)
            {
                // Reset before teardown so calls such as SetCameraLocation wait for the
                // replacement child rather than hitting the old one.
                _initializedEvent.Reset();

                // Unhooked so the discarded child can no longer raise MapRotated through this
                // view.
                _enabledMapView.MapRotated -= HandleMapRotated;
                _enabledMapView.ReleaseMapResources();
                _enabledMapView.MapService = null;
                RemoveView((View)_enabledMapView);

                if (_enabledSdk == MapSdk.Esri)
                    _esriMapView = null;
                else if (_enabledSdk == MapSdk.Google)
                {
                    // The Google MapView is destroyed through its lifecycle method; the Esri view
                    // is simply detached and dropped.
                    _googleMapView.OnDestroy();
                    _googleMapView = null;
                }
            }

            // Both dimensions are -1, the Android MATCH_PARENT value, so the child fills this
            // frame.
            var layoutParams = new FrameLayout.LayoutParams(-1, -1);

            _enabledSdk = mapSdk;
            if (_enabledSdk == MapSdk.Esri)
            {
                _esriMapView = new EsriMapView(Context);
                _esriMapView.LayoutParameters = layoutParams;
                AddView(_esriMapView);

                if (_legendCollectionView != null)
                {
                    _esriMapView.SetLegendCollectionView(_legendCollectionView);
                }
            }
            else if (_enabledSdk == MapSdk.Google)
            {
                var options = new Android.Gms.Maps.GoogleMapOptions();
                // Construction stalls here until MapInit is set to a non-null value, because the
                // initial camera is built from it.
                await _mapInitSet.WaitAsync();

                if (MapInit != null)
                {
                    var startingPosition = new Android.Gms.Maps.Model.LatLng(MapInit.InitialLatitude, MapInit.InitialLongitude);
                    // The CameraPosition arguments are target, zoom, tilt and bearing, so the map
                    // opens at zoom 19, flat and facing north.
                    options.InvokeCamera(new Android.Gms.Maps.Model.CameraPosition(startingPosition, 19f, 0, 0));
                }
                else
                {
                    //if we're dealing with a NULL MapInit, initialize Google Maps to the center of the US.
                    var startingPosition = new Android.Gms.Maps.Model.LatLng(37.0902, -95.7129);
                    options.InvokeCamera(new Android.Gms.Maps.Model.CameraPosition(startingPosition, 19f, 0, 0));
                }
                options.InvokeCompassEnabled(false);

                _googleMapView = new GoogleMapView(Context, options);
                _googleMapView.LayoutParameters = layoutParams;
                AddView(_googleMapView);

                // The Google MapView only renders once its lifecycle methods are driven. Create,
                // with no saved state, and resume are called right away so the new child is live
                // without waiting for the host's next lifecycle callback.
                _googleMapView.OnCreate(null);
                _googleMapView.OnResume();
                _googleMapView.Initialize();

                // Defers the view's OnLayout call until layout gives it a real size; see
                // GoogleMapViewLayoutListener.
                _googleMapView.ViewTreeObserver.AddOnGlobalLayoutListener(_googleMapView.GetLayoutListener());
            }

            // Values set through the properties before this point live only in the fields, so they
            // are replayed onto the new child here.
            _enabledMapView.MapRotated += HandleMapRotated;
            _enabledMapView.MapInit = MapInit;
            _enabledMapView.MapService = MapService;
            _enabledMapView.MapManipulatedCommand = MapManipulatedCommand;
            _enabledMapView.WaypointDetailsCommand = WaypointDetailsCommand;
            _enabledMapView.DropWaypointCommand = DropWaypointCommand;
            _enabledMapView.USGSGageSelectedCommand = USGSGageSelectedCommand;
            _enabledMapView.SevenDayStreamflowItemSelectedCommand = SevenDayStreamflowItemSelectedCommand;
            _enabledMapView.EastCoastTideItemSelectedCommand = EastCoastTideItemSelectedCommand;
            _enabledMapView.PanEnabled = PanEnabled;
            _enabledMapView.RotateEnabled = RotateEnabled;

            // Signalled last, so waiters resume only after the child is attached and fully
            // configured.
            _initialized = true;
            _initializedEvent.Set();
        }

        /// <summary>
        /// Relays the active child's rotation to subscribers of this view. Subscribers stay
        /// attached across SDK swaps because only the child-side handler is moved.
        /// </summary>
        private void HandleMapRotated(double degrees)
        {
            MapRotated?.Invoke(degrees);
        }

        public event MapRotated MapRotated;

        public IMapService MapService
        {
            get
            {
                return _mapService;
            }
            set
            {
                _mapService = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.MapService = value;
                }
            }
        }
        /// <summary>
        /// A non-null value releases any pending Google construction. Null resets the gate, so a
        /// later switch to Google waits again.
        /// </summary>
        public MapInit MapInit
        {
            get
            {
                return _mapInit;
            }
            set
            {
                _mapInit = value;
                if (value != null)
                {
                    _mapInitSet.Set();
                }
                else
                {
                    _mapInitSet.Reset();
                }

                if (_enabledMapView != null)
                {
                    _enabledMapView.MapInit = value;
                }
            }
        }

        /// <summary>
        /// Like the properties around it, the value is cached for future children and forwarded at
        /// once when a child exists.
        /// </summary>
        public IMvxCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand 
        {
            get
            {
                return _waypointDetailsCommand;
            }
            set
            {
                _waypointDetailsCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.WaypointDetailsCommand = value;
                }
            }
        }
        public IMvxCommand MapManipulatedCommand 
        {
            get
            {
                return _mapManipulatedCommand;
            }
            set
            {
                _mapManipulatedCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.MapManipulatedCommand = value;
                }
            }
        }
        public IMvxAsyncCommand<USGSGageLayerItem> USGSGageSelectedCommand 
        {
            get
            {
                return _usgsGageSelectedCommand;
            }
            set
            {
                _usgsGageSelectedCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.USGSGageSelectedCommand = value;
                }
            }
        }
        public IMvxAsyncCommand<SevenDayStreamflowLayerItem> SevenDayStreamflowItemSelectedCommand
        {
            get
            {
                return _sevenDayStreamflowItemSelectedCommand;
            }
            set
            {
                _sevenDayStreamflowItemSelectedCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.SevenDayStreamflowItemSelectedCommand = value;
                }
            }
        }
        public IMvxCommand<EastCoastTideStationLayerItem> EastCoastTideItemSelectedCommand
        {
            get
            {
                return _eastCoastTideItemSelectedCommand;
            }
            set
            {
                _eastCoastTideItemSelectedCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.EastCoastTideItemSelectedCommand = value;
                }
            }
        }
        public IMvxCommand<MvxCoordinates> DropWaypointCommand
        {
            get
            {
                return _dropWaypointCommand;
            }
            set
            {
                _dropWaypointCommand = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.DropWaypointCommand = value;
                }
            }
        }

        #region public methods
        public void ClaimMapResources()
        {
            _enabledMapView?.ClaimMapResources();
        }

        /// <summary>
        /// Every touch goes straight to the child instead of through FrameLayout's normal dispatch.
        /// With no child, false is returned and the event counts as unhandled.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            return _enabledMapView?.DispatchTouchEvent(e) ?? false;
        }

        public Task GenerateSnapshot(GenerateTripSnapshot generateSnapshotRequest)
        {
            // Returns null rather than a completed task when no child exists.
            return _enabledMapView?.GenerateSnapshot(generateSnapshotRequest);
        }

        public void OnPause()
        {
            _enabledMapView?.OnPause();
        }

        public void OnResume()
        {
            _enabledMapView?.OnResume();
        }

        public void ReleaseMapResources()
        {
            _enabledMapView?.ReleaseMapResources();
        }

        public Task<bool> ResetRotation()
        {
            // Reports false when no child exists.
            return _enabledMapView?.ResetRotation() ?? Task.FromResult(false);
        }

        public async Task SetCameraLocation(double latitude, double longitude, bool resetZoom)
        {
            // Waits for the first full initialization, or for a swap in progress to finish.
            await _initializedEvent.WaitAsync();

            await (_enabledMapView?.SetCameraLocation(latitude, longitude, resetZoom) ?? Task.CompletedTask);
        }

        public void SetLegendCollectionView(LegendCollectionView legendCollectionView)
        {
            _legendCollectionView = legendCollectionView;
            if (_enabledMapView != null)
            {
                _enabledMapView.SetLegendCollectionView(legendCollectionView);
            }
        }

        public async Task SetEnvelopeToTrip()
        {
            await _initializedEvent.WaitAsync();

            await (_enabledMapView?.SetEnvelopeToTrip() ?? Task.CompletedTask);
        }

        public async Task SetViewpointAsync(SetViewpointAction setViewpointAction)
        {
            await _initializedEvent.WaitAsync();

            await (_enabledMapView?.SetViewpointAsync(setViewpointAction) ?? Task.CompletedTask);
        }

        public async Task ResetZoomAsync()
        {
            await _initializedEvent.WaitAsync();

            await (_enabledMapView?.ResetZoomAsync() ?? Task.CompletedTask);
        }

        public bool PanEnabled 
        {
            get
            {
                return _panEnabled;
            }
            set
            {
                _panEnabled = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.PanEnabled = value;
                }
            }
        }
        public bool RotateEnabled 
        {
            get
            {
                return _rotateEnabled;
            }
            set
            {
                _rotateEnabled = value;
                if (_enabledMapView != null)
                {
                    _enabledMapView.RotateEnabled = value;
                }
            }
        }

        /// <summary>
        /// Only the Google child receives these extra lifecycle calls; the Esri child gets only
        /// pause and resume through the methods above.
        /// </summary>
        public void OnCreate(Bundle bundle)
        {
            if(_enabledSdk == MapSdk.Google)
            {
                _googleMapView?.OnCreate(bundle);
            }
        }

        public void OnStart()
        {
            if (_enabledSdk == MapSdk.Google)
            {
                _googleMapView?.OnStart();
            }
        }

        public void OnStop()
        {
            if (_enabledSdk == MapSdk.Google)
            {
                _googleMapView?.OnStop();
            }
        }

        public void OnDestroy()
        {
            if (_enabledSdk == MapSdk.Google)
            {
                _googleMapView?.OnDestroy();
            }
        }

        /// <summary>
        /// Nothing is written into the bundle.
        /// </summary>
        public void OnSaveInstanceState(Bundle bundle)
        {
        }

        public void OnLowMemory()
        {
            if (_enabledSdk == MapSdk.Google)
            {
                _googleMapView?.OnLowMemory();
            }
        }
        #endregion
    }

    /// <summary>
    /// One-shot layout callback for GoogleMapView. It waits until the view has been measured with a
    /// positive width and height before triggering its layout logic.
    /// </summary>
    public class GoogleMapViewLayoutListener :
    Java.Lang.Object, Android.Views.ViewTreeObserver.IOnGlobalLayoutListener, Java.Interop.IJavaPeerable
    {
        private readonly GoogleMapView _googleMapView;

        public GoogleMapViewLayoutListener(GoogleMapView googleMapView)
        {
            _googleMapView = googleMapView ?? throw new ArgumentNullException(nameof(googleMapView));
        }

        public void OnGlobalLayout()
        {
            // Global layout fires repeatedly, and early passes can report zero size. Once both
            // sides are positive, the listener removes itself first so OnLayout runs only once per
            // registration.
            if (_googleMapView.Width > 0 && _googleMapView.Height > 0)
            {
                _googleMapView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
                _googleMapView.OnLayout();
            }
        }
    }
}
