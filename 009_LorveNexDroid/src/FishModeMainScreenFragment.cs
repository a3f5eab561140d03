/*
 * Hosts the fishing map screen, which links an AnglrMapView and its overlay controls to a
 * FishMapViewModel. OnCreateView inflates the layout, caches the child views, subscribes to view
 * model events and starts the map view; SetupModelBindings then wires view model properties,
 * commands and two interaction requests (trip snapshot and viewpoint) onto those views. The
 * fragment forwards its own lifecycle callbacks to the map view, and OnDestroyView removes the
 * event handlers added in OnCreateView. Trip state reaches the fragment through the TripRunning
 * binding and through property change and StopTrip events, and it drives the start/stop button
 * color and the foreground service.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using LorveNex.Droid.Views.Fragments;
using LorveNex.Droid.Views.Subviews;
using LorveNex.Droid.Views.Subviews.Mapping;
using MvvmCross.Binding.BindingContext;
using PelraRio.Common.ViewModels.FishMode;
using AndroidX.AppCompat.Widget;
using LorveNex.Droid.Services;
using MvvmCross.Plugin.Location;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Views;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace LorveNex.Droid
{
    /// <summary>
    /// Shown inside the MainViewModel host activity's nav_root container, and added to the back
    /// stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.nav_root, true)]
    public class FishModeMainScreenFragment : FragmentBase<FishMapViewModel>
    {
        /// <summary>
        /// Each helper keeps the interaction that binding pushed in and routes its requests to the
        /// matching handler below.
        /// </summary>
        private Views.MvxInteractionHelper<FishMapViewModel.GenerateTripSnapshot> _interactionHelperGenerateTripSnapshot;
        private Views.MvxInteractionHelper<FishMapViewModel.SetViewpointAction> _interactionHelperSetViewpoint;

        /// <summary>
        /// Bound one way from the view model; assigning a new interaction replaces the helper. The
        /// getter returns null until binding has run.
        /// </summary>
        public IMvxInteraction<FishMapViewModel.GenerateTripSnapshot> InteractionGenerateTripSnapshot
        {
            get => _interactionHelperGenerateTripSnapshot?.Interaction;
            set => _interactionHelperGenerateTripSnapshot = new Views.MvxInteractionHelper<FishMapViewModel.GenerateTripSnapshot>(value, OnGenerateSnapshotRequested);
        }
        
        public IMvxInteraction<FishMapViewModel.SetViewpointAction> InteractionSetViewpoint
        {
            get => _interactionHelperSetViewpoint?.Interaction;
            set => _interactionHelperSetViewpoint = new Views.MvxInteractionHelper<FishMapViewModel.SetViewpointAction>(value, OnSetViewpointRequested);
        }

        private AnglrMapView _mapView;
        private Button _centerMapButton;
        private ImageView _mapLayerButton;
        private Button _dropWaypointButton;
        private ImageView _compassButton;
        private Button _toolkitButton;
        private ImageButton _markCatchButton;

        private FrameLayout _frameLayout;
        LegendCollectionView _legendCollectionView;
        LiveStatusView _liveStatusView;

        /// <summary>
        /// Runs after OnCreateView has cached the views, so every Bind target below is already set.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(this).For(view => view.InteractionGenerateTripSnapshot)
                .To(viewModel => viewModel.InteractionGenerateTripSnapshot).OneWay();
            
            BindingSet.Bind(this).For(view => view.InteractionSetViewpoint)
                .To(vm => vm.InteractionSetViewpoint).OneWay();

            // Each assignment runs the TripRunning setter, which refreshes the foreground service
            // and the button color.
            BindingSet.Bind(this)
                .For(v => v.TripRunning)
                .To(vm => vm.TripRunning);

            BindingSet.Bind(_liveStatusView)
                .For(v => v.IsLive)
                .To(vm => vm.TripIsLive);

            BindingSet.Bind(_liveStatusView)
                .For(v => v.OnTapped)
                .To(vm => vm.LiveStatusTappedCommand);

            // The Visibility converter turns the ShowLiveStatus bool into an Android view
            // visibility.
            BindingSet.Bind(_liveStatusView)
                .For("Visibility")
                .To(vm => vm.ShowLiveStatus)
                .WithConversion("Visibility");
            
            BindingSet.Bind(_mapView)
                .For(v => v.EnabledSdk)
                .To(vm => vm.EnabledSdk);            
            
            BindingSet.Bind(_mapView)
                .For(v => v.MapService)
                .To(vm => vm.MapService);            
            
            BindingSet.Bind(_mapView)
                .For(v => v.MapInit)
                .To(vm => vm.MapInit);            
            
            BindingSet.Bind(_mapView)
                .For(v => v.DropWaypointCommand)
                .To(vm => vm.DropWaypointCommand);           
            
            BindingSet.Bind(_mapView)
                .For(v => v.MapManipulatedCommand)
                .To(vm => vm.MapManipulatedCommand);            
            
            BindingSet.Bind(_mapView)
                .For(v => v.WaypointDetailsCommand)
                .To(vm => vm.WaypointDetailsCommand);  
            
            BindingSet.Bind(_mapView)
                .For(v => v.USGSGageSelectedCommand)
                .To(vm => vm.USGSGageSelectedCommand);
            
            BindingSet.Bind(_mapView)
                .For(v => v.SevenDayStreamflowItemSelectedCommand)
                .To(vm => vm.SevenDayStreamflowItemSelectedCommand);
            
            BindingSet.Bind(_mapView)
                .For(v => v.EastCoastTideItemSelectedCommand)
                .To(vm => vm.EastCoastTideDataItemSelectedCommand);
            
            // With no For target, the button's default click binding runs the command.
            BindingSet.Bind(_dropWaypointButton)
                .To(vm => vm.DropWaypointAtCurrentLocationCommand);

            return true;
        }
        
        /// <summary>
        /// With no map view the callback still gets null, so the requester receives an answer
        /// instead of waiting forever.
        /// </summary>
        private async void OnGenerateSnapshotRequested(FishMapViewModel.GenerateTripSnapshot generateSnapshotRequest)
        {
            if (_mapView == null)
            {
                generateSnapshotRequest.TripSnapshotJpegDataCallback(null);
                return;
            }
            await _mapView.GenerateSnapshot(generateSnapshotRequest);
        }
        
        private void OnSetViewpointRequested(FishMapViewModel.SetViewpointAction action)
        {
            if (_mapView == null) return;
            
            // Runs fire-and-forget: Ignore drops the returned task without awaiting it.
            _mapView.SetViewpointAsync(action).Ignore();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Binding inflation lets layout-level bindings attach to this fragment's view model.
            var view = this.BindingInflate(Resource.Layout.FragmentHomeScreenFish, null);
           
            _frameLayout = view.FindViewById<FrameLayout>(Resource.Id.toolbar_frame);
            _centerMapButton = view.FindViewById<Button>(Resource.Id.showMySceneChooserButton);
            _toolkitButton = view.FindViewById<Button>(Resource.Id.showToolkitButton);
            _mapLayerButton = view.FindViewById<ImageView>(Resource.Id.showCompassButton);
            _markCatchButton = view.FindViewById<ImageButton>(Resource.Id.showBookmarkButton);
            _dropWaypointButton = view.FindViewById<Button>(Resource.Id.waypointButton);
            _compassButton = view.FindViewById<ImageView>(Resource.Id.compassButton);
            _legendCollectionView = view.FindViewById<LegendCollectionView>(Resource.Id.legendCollectionView);
            _liveStatusView = view.FindViewById<LiveStatusView>(Resource.Id.liveStatusView);
            
            _mapView = view.FindViewById<AnglrMapView>(Resource.Id.mapView);

            // Gives the legend view this fragment's child fragment manager, so any fragments it
            // shows are nested under this one.
            _legendCollectionView.FragmentManager = this.ChildFragmentManager;
            
            var centerMapButton = view.FindViewById<AppCompatButton>(Resource.Id.showMySceneChooserButton);
            // The center button and the compass both reset the map rotation.
            centerMapButton.Click += ResetMapRotation;
            
            _compassButton.Click += ResetMapRotation;

            SetIcon("\uF05B", Resource.Id.showMySceneChooserButton, view);
            SetIcon("\uF0AD", Resource.Id.showToolkitButton, view);
            SetIcon("\uF3C5", Resource.Id.waypointButton, view);
            SetIcon("\uF030", Resource.Id.showBookmarkButton, view);

            // These subscriptions are removed in OnDestroyView; each OnCreateView must be paired
            // with it or the handlers pile up.
            ViewModel.PropertyChanged += ViewModel_HandlePropertyChanged;
            ViewModel.MoveCamera += ViewModel_HandleMoveCamera;
            ViewModel.StopTrip += ViewModel_StopTrip;
            
            // The map view exists only from here on, after the fragment's OnCreate and OnResume
            // have already run, so it is created and resumed directly.
            _mapView.OnCreate(null);
            _mapView.OnResume();
            _mapView.SetLegendCollectionView(_legendCollectionView);
            // Rotation events keep the compass icon in step with the map heading.
            _mapView.MapRotated += MapRotated;
            _mapView.PanEnabled = true;
            _mapView.RotateEnabled = true;
            return view;
        }

        private void ViewModel_StopTrip(object sender, bool isTripStopped)
        {
            // Only a true value cancels the notification; false leaves it in place. The
            // null-conditional covers a missing notification manager.
            if (isTripStopped)
            {
                Android.App.NotificationManager notificationManager = Android.App.NotificationManager.FromContext(Android.App.Application.Context);
                notificationManager?.Cancel(64);
            }
        }

        /// <summary>
        /// The compass is hidden only when the map reports that the reset succeeded.
        /// </summary>
        private async void ResetMapRotation(object sender, EventArgs e)
        {
            if (_mapView == null) return;
            var didReset = await _mapView.ResetRotation();
            _compassButton.Visibility = didReset ? ViewStates.Invisible : ViewStates.Visible;
        }

        private void MapRotated(double degrees)
        {
            // The compass shows only while the heading is not exactly 0 degrees, and it turns with
            // the map by the same angle.
            _compassButton.Visibility = degrees == 0 ? ViewStates.Invisible : ViewStates.Visible;
            _compassButton.Rotation = (float) degrees;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // On first creation the map view is not inflated yet, so the null-conditional makes
            // this a no-op.
            _mapView?.OnCreate(savedInstanceState);
        }
        
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Unsubscribes so the view model stops calling handlers that touch views which are
            // being released.
            ViewModel.PropertyChanged -= ViewModel_HandlePropertyChanged;
            ViewModel.MoveCamera -= ViewModel_HandleMoveCamera;
            ViewModel.StopTrip -= ViewModel_StopTrip;
            
            ViewModel.ViewDestroy();

            _mapView?.OnDestroy();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            _mapView?.OnLowMemory();
            // in case of memory issues, GC
            GC.Collect();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Get the root container and clear its padding
            var toolbarContainer = this.Activity?.FindViewById<FrameLayout>(Resource.Id.nav_root);
            toolbarContainer?.SetPadding(0,0,0,0);
            
            // Restarted on every resume, so the service reflects trip state after the app comes
            // back.
            TripForegroundService.Run(Context);
            
            UpdateStartTripColor();
            _mapView?.OnResume();
        }

        public override void OnStart()
        {
            base.OnStart();
            _mapView?.OnStart();
        }
        
        public override void OnStop()
        {
            base.OnStop();
            _mapView?.OnStop();
        }

        public override void OnPause()
        {
            base.OnPause();
            _mapView?.OnPause();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            _mapView?.OnSaveInstanceState(outState);
        }

        private void ViewModel_HandlePropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only StartStopButtonColor is handled; all other property changes are ignored here.
            switch (propertyChangedEventArgs.PropertyName)
            {
                case (nameof(ViewModel.StartStopButtonColor)):
                    UpdateStartTripColor();
                    break;
            }
        }

        private bool _tripRunning;
        
        public bool TripRunning
        {
            // Written by the TripRunning binding; the setter always restarts the service and
            // recolors the button, even when the value did not change.
            get => _tripRunning; //Used for Binding
            set
            {
                _tripRunning = value;
                TripForegroundService.Run(Context);
                UpdateStartTripColor();
            }

            
        }

        private void UpdateStartTripColor()
        {
                // Passes no icon text, only the palette's foreground color and the view model's
                // current button color, applied to the share trip button.
                SetIcon(null, Resource.Id.showShareTripButton, View, ViewModel.OldPalette.StartStopTripForeground, ViewModel.StartStopButtonColor);
        }

        private void ViewModel_HandleMoveCamera(object sender, MoveCameraArgs args)
        {
            _pendingCameraLocation = args.Location;
            // The camera move runs fire-and-forget.
            MoveCamera(args.Location, args.ResetZoom).Ignore();
        }
        
        /// <summary>
        /// A null position or a missing map view both return a completed task, so callers always
        /// get a non-null Task.
        /// </summary>
        private Task MoveCamera(MvxGeoLocation position, bool resetZoom)
        {
            if (position == null) return Task.CompletedTask;
            
            return _mapView?.SetCameraLocation(position.Coordinates.Latitude,
                position.Coordinates.Longitude, resetZoom) ?? Task.CompletedTask;
        }

        private MvxGeoLocation _pendingCameraLocation = null;
    }
}
