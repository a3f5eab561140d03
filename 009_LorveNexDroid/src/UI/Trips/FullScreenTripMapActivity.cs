/*
 * Full-screen, portrait-only trip map with a horizontal photo strip and replay and collapse
 * buttons. OnCreate inflates the layout, finds the views, sets up the photo adapter and starts the
 * map. SetupModelBindings then ties the replay flag, photos, map commands, buttons and two
 * interactions to the view model. Changes to IsReplaying lock or unlock map gestures and switch
 * the camera between fitting the whole trip and resetting the zoom. A move-camera request jumps
 * the map to given coordinates, and a return-to-details request frees map resources. The remaining
 * lifecycle overrides forward each callback to the map.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using PelraRio.Common.ViewModels.Trips;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Trips;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews.Mapping;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Location;
using AndroidX.RecyclerView.Widget;
using Nito.AsyncEx;

namespace LorveNex.Droid.UI.Trips
{
    /// <summary>
    /// With SingleTask there is one instance in its task, and the listed configuration changes
    /// arrive at the running activity instead of recreating it.
    /// </summary>
    [Activity(MainLauncher = false, Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FullScreenTripMapActivity : ActivityBase<FullScreenTripMapViewModel>
    {
        #region Parameters

        MvxRecyclerView _photoRecyclerView;

        AnglrMapView _mapView;

        Button _replayButton;
        Button _collapseButton;

        AnglrRecyclerAdapter _photoRecyclerAdapter;

        /// <summary>
        /// Starts false, so until a binding sets it the camera fits the trip.
        /// </summary>
        bool _isReplaying;

        MvxInteractionHelper _willReturnToTripDetailsInteraction;
        MvxInteractionHelper<MvxCoordinates> _moveCameraInteraction;

        /// <summary>
        /// Every assignment reapplies gesture locks and the camera, even when the value does not
        /// change.
        /// </summary>
        public bool IsReplaying
        {
            get => _isReplaying;
            set
            {
                _isReplaying = value;
                ReplayStatusChanged();
            }
        }

        #endregion

        #region Lifecycle

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.view_trip_map_full_screen);

            _photoRecyclerView = FindViewById<MvxRecyclerView>(Resource.Id.mvxRecyclerView);
            _mapView = FindViewById<AnglrMapView>(Resource.Id.mapView);
            _replayButton = FindViewById<Button>(Resource.Id.replayButton);
            _collapseButton = FindViewById<Button>(Resource.Id.collapseButton);

            // Both buttons share one typeface loaded from the app's assets.
            var typeface = Typeface.CreateFromAsset(Assets, "FontAwesome5-Solid.otf");
            _replayButton.Typeface = typeface;
            _collapseButton.Typeface = typeface;

            // Set up the RecyclerView that shows the photos
            _photoRecyclerAdapter = new AnglrRecyclerAdapter(MvxAndroidBindingContext, (v, c) => new TripReplayPhotoViewHolder(v, c));
            // The observer is given the recycler view and is registered before the adapter is
            // attached.
            _photoRecyclerAdapter.RegisterAdapterDataObserver(new TripReplayPhotoRecyclerAdapterDataObserver(_photoRecyclerView));
            _photoRecyclerView.Adapter = _photoRecyclerAdapter;
            // Horizontal, not reversed.
            _photoRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(this, LinearLayoutManager.Horizontal, false));

            // Set up the map
            _mapView.OnCreate(null);
            _mapView.OnResume();
        }

        protected override void OnDestroy()
        {
            // These overrides use _mapView without a null check and rely on OnCreate having found
            // it.
            _mapView.OnDestroy();
            base.OnDestroy();
        }

        protected override void OnPause()
        {
            _mapView.OnPause();
            base.OnPause();
        }

        protected override void OnResume()
        {
            _mapView.OnResume();
            base.OnResume();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Same nested "MapBundleKey" bundle pattern as the trip-details fragment.
            Bundle mapViewBundle = outState.GetBundle("MapBundleKey");
            if (mapViewBundle == null)
            {
                mapViewBundle = new Bundle();
                outState.PutBundle("MapBundleKey", mapViewBundle);
            }

            _mapView?.OnSaveInstanceState(mapViewBundle);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _mapView.OnStart();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            _mapView.OnLowMemory();
        }
        #endregion

        #region Bindings
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // Set up bindings for this view
            BindingSet.Bind(this).For(v => v.IsReplaying).To(vm => vm.IsReplaying);
            BindingSet.Bind(this).For(v => v.MoveCameraInteraction).To(vm => vm.MoveCameraInteraction);

            // Set up the photo adapter bindings
            BindingSet.Bind(_photoRecyclerAdapter).For(v => v.ItemsSource).To(vm => vm.PhotoViewModels);
            BindingSet.Bind(_photoRecyclerAdapter).For(v => v.ItemClick).To(vm => vm.PhotoSelectedCommand);

            // Set up the map bindings
            BindingSet.Bind(_mapView).For(v => v.DropWaypointCommand).To(vm => vm.AddWaypointCommand);
            BindingSet.Bind(_mapView).For(v => v.WaypointDetailsCommand).To(vm => vm.WaypointDetailsCommand);
            BindingSet.Bind(_mapView).For(v => v.MapService).To(vm => vm.MapService);
            BindingSet.Bind(_mapView).For(v => v.MapInit).To(vm => vm.MapInit);
            BindingSet.Bind(_mapView).For(v => v.EnabledSdk).To(vm => vm.EnabledSdk);

            // Set up the view bindings
            BindingSet.Bind(_replayButton).For(v => v.Text).To(vm => vm.ReplayButtonText);
            // With no For target, the button's default click event runs the command.
            BindingSet.Bind(_replayButton).To(vm => vm.ToggleReplayCommand);
            BindingSet.Bind(_collapseButton).To(vm => vm.CloseCommand);

            // Set up the interaction bindings
            BindingSet.Bind(this).For(v => v.WillReturnToTripDetailsInteraction).To(vm => vm.WillReturnToTripDetailsInteraction);

            return true;
        }

        #endregion

        #region Map

        /// <summary>
        /// OnPostCreate runs after OnCreate and OnStart, so the first camera placement uses
        /// whatever IsReplaying holds by then.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            SetCameraForReplayStatusChange();
        }

        private void ReplayStatusChanged()
        {
            // Allows the replay flag to be set while no map view exists.
            if (_mapView != null)
            {
                _mapView.PanEnabled = !IsReplaying;
                _mapView.RotateEnabled = !IsReplaying;
            }

            // For example, true disables pan and rotate and resets the zoom, while false
            // re-enables both and fits the trip's envelope.
            SetCameraForReplayStatusChange();
        }

        private void SetCameraForReplayStatusChange()
        {
            if (!IsReplaying)
            {
                _mapView?.SetEnvelopeToTrip().Ignore();
            }
            else
            {
                _mapView?.ResetZoomAsync().Ignore();
            }
        }

        private void MoveCameraRequested(MvxCoordinates newCoordinates)
        {
            if (_mapView == null)
                return;

            // The coordinates pass straight through, and the request is silently dropped when
            // there is no map.
            _mapView.SetCameraLocation(newCoordinates.Latitude, newCoordinates.Longitude, false);
        }

        #endregion

        #region Callbacks

        private void WillReturnToTripDetails()
        {
            if (_mapView != null)
            {
                // The trip-details fragment claims map resources again in its OnResume.
                _mapView.ReleaseMapResources();
            }
        }

        public IMvxInteraction WillReturnToTripDetailsInteraction
        {
            get => _willReturnToTripDetailsInteraction?.Interaction;
            set => _willReturnToTripDetailsInteraction = new MvxInteractionHelper(value, WillReturnToTripDetails);
        }

        public IMvxInteraction<MvxCoordinates> MoveCameraInteraction
        {
            get => _moveCameraInteraction?.Interaction;
            set => _moveCameraInteraction = new MvxInteractionHelper<MvxCoordinates>(value, MoveCameraRequested);
        }

        public override void OnBackPressed()
        {
            // The base call starts the usual back navigation first, and the view model's close
            // command then runs as well.
            base.OnBackPressed();
            ViewModel.CloseCommand.Execute();
        }

        #endregion
    }
}
