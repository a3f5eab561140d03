/*
 * Android fragment that shows one trip's details: it inflates the trip layout, looks up its views,
 * gives four recycler lists their layout managers and adapters, and binds all of them to the view
 * model through MvvmCross. Placeholder views for empty and loading states are built in code in
 * OnCreate, then added to or removed from the waypoints and gear containers by bindable bool
 * properties, so a placeholder counts as shown exactly when its Parent is non-null. Two view-model
 * interactions bracket the full-screen map: map resources are released before it is presented and
 * claimed again on return. OnCreate must run before OnCreateView, which detaches the placeholders,
 * and the bindings rely on the views and adapters that OnCreateView assigns.
 */
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Trips;
using LorveNex.Droid.Behaviors;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using LorveNex.Droid.Views.Subviews.Mapping;
using LorveNex.Droid.Views.Subviews.Trips;
using Google.Android.Material.AppBar;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using PelraRio.Common.ViewModels;
using LorveNex.Droid.UI.Adapter.Trips;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.UI.Trips
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.navigation_feed, true)]
    public class TripDetailsFragment : BaseTripDetailsFragment<TripDetailsViewModel>
    {
        // Make sure to have this be protected for other fragments to use
        protected override TextView BackButtonTextView => _backButtonTextView;
        /// <summary>
        /// Hands the base class the map view looked up in OnCreateView; it is null until that
        /// lookup has run.
        /// </summary>
        protected override AnglrMapView MapView => _mapView;

        // Views initialized through FindViewById at runtime, so they do not need to have explicit getters
        private AppBarLayout _appBarLayout;
        private TextView _titleTextView;
        private TextView _backButtonTextView;
        private AnglrMapView _mapView;
        private Button _replayButton;
        private Button _fullScreenButton;
        private TabLayout _viewPagerTabBar;
        private ViewPager _viewPager;
        private TripTimelineView _timelineView;
        private MvxRecyclerView _weatherRecyclerView;
        private MvxRecyclerView _statisticsRecyclerView;
        private RelativeLayout _waypointsContainer;
        private MvxRecyclerView _waypointsRecyclerView;
        private RelativeLayout _gearContainer;
        private MvxRecyclerView _gearRecyclerView;
        private TextView _shareTextView;
        private LoadingView _photosLoadingView;
        private LoadingView _gearLoadingView;
        private TripDetailsHeaderView _headerView;
        private ImageButton _gapInfoButton;

        /// <summary>
        /// Built in code rather than taken from the layout, and attached to their container only
        /// while the matching flag is set.
        /// </summary>
        private EmptyStateView _photosEmptyStateView;
        private EmptyStateView _gearEmptyStateView;

        private AnglrRecyclerAdapter _weatherDataAdapter;
        private TripStatisticsRecyclerAdapter _statisticsDataAdapter;
        private AnglrRecyclerAdapter _photosDataAdapter;
        private AnglrRecyclerAdapter _gearDataAdapter;

        /// <summary>
        /// Each helper is built with the interaction from the view model and the callback to run
        /// for it; the helper is rebuilt whenever the binding sets a new interaction.
        /// </summary>
        private MvxInteractionHelper _willPresentFullScreenMapInteraction;
        private MvxInteractionHelper _didReturnFromFullScreenMapInteraction;

        /// <summary>
        /// The placeholder views are created here, not in OnCreateView, so the same instances carry
        /// their shown or hidden state across rebuilds of the fragment's view.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetupPhotoEmptyState();
            SetupGearEmptyState();
            SetupLoadingViews();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_trip_details, container, false);
            _appBarLayout = view.FindViewById<AppBarLayout>(Resource.Id.appBarLayout);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
            _backButtonTextView = view.FindViewById<TextView>(Resource.Id.backButtonTextView);
            _mapView = view.FindViewById<AnglrMapView>(Resource.Id.mapView);
            _replayButton = view.FindViewById<Button>(Resource.Id.replayButton);
            _fullScreenButton = view.FindViewById<Button>(Resource.Id.fullScreenButton);
            _viewPagerTabBar = view.FindViewById<TabLayout>(Resource.Id.viewPagerTabBar);
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPager);
            _timelineView = view.FindViewById<TripTimelineView>(Resource.Id.timeLineView);
            _weatherRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.weatherRecyclerView);
            _statisticsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.statisticsRecyclerView);
            _waypointsContainer = view.FindViewById<RelativeLayout>(Resource.Id.waypointsContainer);
            _waypointsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.waypointsRecyclerView);
            // After these lookups the four placeholders are pulled off any old parent. The
            // fragment can outlive its view, so they may still sit in a previous layout's
            // containers, and Android's AddView throws for a child that already has a parent.
            // Detaching also makes the Parent-based flags read false for the new layout, so the
            // next binding update adds them again.
            _gearContainer = view.FindViewById<RelativeLayout>(Resource.Id.gearContainer);
            (_photosEmptyStateView.Parent as ViewGroup)?.RemoveView(_photosEmptyStateView);
            (_gearEmptyStateView.Parent as ViewGroup)?.RemoveView(_gearEmptyStateView);
            (_photosLoadingView.Parent as ViewGroup)?.RemoveView(_photosLoadingView);
            (_gearLoadingView.Parent as ViewGroup)?.RemoveView(_gearLoadingView);
            _gearRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.gearRecyclerView);
            _shareTextView = view.FindViewById<TextView>(Resource.Id.shareTextView);
            _headerView = view.FindViewById<TripDetailsHeaderView>(Resource.Id.headerView);
            _gapInfoButton = view.FindViewById<ImageButton>(Resource.Id.gapInfoButton);

            _replayButton.Typeface = FontAwesome;
            _shareTextView.Typeface = FontAwesome;
            _fullScreenButton.Typeface = FontAwesome;
            // Keeps up to four pages on each side of the current one alive, so pages and their
            // bound lists are not torn down while the user swipes between tabs.
            _viewPager.OffscreenPageLimit = 4;
            _viewPager.Adapter = new TripDetailsPagerAdapter();
            // Builds the tabs from the pager adapter's pages and keeps the selected tab and the
            // visible page in step.
            _viewPagerTabBar.SetupWithViewPager(_viewPager);
            // The adapters created here must exist before SetupModelBindings binds their
            // ItemsSource and ItemClick. After that, the app bar gets a custom coordinator
            // behavior; the cast assumes the layout places the app bar directly in a
            // CoordinatorLayout.
            SetupRecyclerViews();
            (_appBarLayout.LayoutParameters as CoordinatorLayout.LayoutParams).Behavior = new CollapsingHeaderAppBarLayoutBehavior();

            return view;
        }

        /// <summary>
        /// The photos placeholder is shown in the waypoints container, which is why its texts speak
        /// of waypoints.
        /// </summary>
        private void SetupPhotoEmptyState()
        {
            // Not clickable, so the placeholder does not claim taps for itself.
            _photosEmptyStateView = new EmptyStateView(Context)
            {
                Clickable = false,
            };
            _photosEmptyStateView.SetImage(Resource.Drawable.trikecaster_full);
            _photosEmptyStateView.SetTitle("No waypoints in this trip!");
            _photosEmptyStateView.SetFlavorText("Add waypoints to your trip to see them here");
            // Pins the placeholder's content to the top of the container rather than centring it.
            _photosEmptyStateView.SetGravity(GravityFlags.Top);
        }

        private void SetupGearEmptyState()
        {
            _gearEmptyStateView = new EmptyStateView(Context)
            {
                Clickable = false,
            };
            _gearEmptyStateView.SetImage(Resource.Drawable.fuel_icon);
            _gearEmptyStateView.SetTitle("No gear in this trip!");
            _gearEmptyStateView.SetFlavorText("Add gear to your trip and waypoints to see them here");
            _gearEmptyStateView.SetGravity(GravityFlags.Top);
        }

        /// <summary>
        /// Two separate loading views are needed because a single view can have only one parent,
        /// and both containers show one at the same time.
        /// </summary>
        private void SetupLoadingViews()
        {
            _photosLoadingView = new LoadingView(Context);
            _photosLoadingView.SetTitle("Loading Waypoints");
            _gearLoadingView = new LoadingView(Context);
            _gearLoadingView.SetTitle("Loading Gear...");
        }

        /// <summary>
        /// Weather and statistics are vertical lists; waypoint photos and gear are two-column
        /// grids.
        /// </summary>
        private void SetupRecyclerViews()
        {
            _weatherRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            _statisticsRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context,
                LinearLayoutManager.Vertical, false));

            _waypointsRecyclerView.SetLayoutManager(new ZaldevanGridLayoutManager(Context, 2));
            _gearRecyclerView.SetLayoutManager(new ZaldevanGridLayoutManager(Context, 2));

            // The adapters need the Android form of the binding context; the cast throws if
            // BindingContext is of another kind.
            var androidBindingContext = (IMvxAndroidBindingContext) BindingContext;

            // The factory receives the item view and the binding context and fixes which view
            // holder type every row of this list uses.
            _weatherDataAdapter = new AnglrRecyclerAdapter(androidBindingContext, (v, c) =>
                new TripConditionsWeatherItemViewHolder(v, c));
            _weatherRecyclerView.Adapter = _weatherDataAdapter;

            _statisticsDataAdapter = new TripStatisticsRecyclerAdapter(androidBindingContext);
            _statisticsRecyclerView.Adapter = _statisticsDataAdapter;

            _photosDataAdapter = new AnglrRecyclerAdapter(androidBindingContext, (v, c) =>
                new TripPhotoViewHolder(v, c));
            _waypointsRecyclerView.Adapter = _photosDataAdapter;

            _gearDataAdapter = new AnglrRecyclerAdapter(androidBindingContext, (v, c) =>
                new TripGearViewHolder(v, c));
            _gearRecyclerView.Adapter = _gearDataAdapter;
        }

        /// <summary>
        /// Bindings are added to the base class's BindingSet after the base has added its own; all
        /// targets used here are assigned in OnCreateView.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_titleTextView).To(vm => vm.Title);
            BindingSet.Bind(_backButtonTextView).For(nameof(TextView.Click)).To(vm => vm.CloseCommand);
            BindingSet.Bind(_mapView).For(v => v.DropWaypointCommand).To(vm => vm.AddWaypointCommand);
            BindingSet.Bind(_mapView).For(v => v.WaypointDetailsCommand).To(vm => vm.WaypointDetailsCommand);

            // Replay and full screen run the same command and differ only in the parameter: true
            // for replay, false for full screen.
            BindingSet.Bind(_replayButton).To(vm => vm.ShowFullScreenMapCommand).CommandParameter(true);
            BindingSet.Bind(_fullScreenButton).To(vm => vm.ShowFullScreenMapCommand).CommandParameter(false);

            BindingSet.Bind(_timelineView).For(v => v.Waypoints).To(vm => vm.Waypoints);
            BindingSet.Bind(_timelineView).For(v => v.WaypointTappedCommand).To(vm => vm.WaypointDetailsCommand);

            BindingSet.Bind(_weatherDataAdapter).For(v => v.ItemsSource).To(vm => vm.WeatherViewModels);
            BindingSet.Bind(_statisticsDataAdapter).For(v => v.ItemsSource).To(vm => vm.AllStatisticItemViewModels);
            BindingSet.Bind(_photosDataAdapter).For(v => v.ItemsSource).To(vm => vm.TripPhotoViewModels);
            BindingSet.Bind(_photosDataAdapter).For(v => v.ItemClick).To(vm => vm.PhotoSelectedCommand);
            BindingSet.Bind(_gearDataAdapter).For(v => v.ItemsSource).To(vm => vm.GearItemViewModels);
            BindingSet.Bind(_gearDataAdapter).For(v => v.ItemClick).To(vm => vm.GearItemSelectedCommand);
            
            BindingSet.Bind(_shareTextView).For(nameof(TextView.Click)).To(vm => vm.ShareCommand);
            // These bind to the fragment's own properties, whose setters add or remove the
            // placeholder views when the view-model values change.
            BindingSet.Bind(this).For(v => v.TripHasNoPhotos).To(vm => vm.TripHasNoPhotos);
            BindingSet.Bind(this).For(v => v.TripHasNoGear).To(vm => vm.TripHasNoGear);

            BindingSet.Bind(this).For(v => v.WaypointsLoading).To(vm => vm.WaypointsLoading);

            // The view model supplies interaction objects, and the setters below wrap each one
            // with the local callback that reacts to it.
            BindingSet.Bind(this).For(v => v.DidReturnFromFullScreenMapInteraction)
                .To(vm => vm.DidReturnFromFullScreenMapInteraction);
            BindingSet.Bind(this).For(v => v.WillPresentFullScreenMapInteraction)
                .To(vm => vm.WillPresentFullScreenMapInteraction);

            BindingSet.Bind(_headerView).For(v => v.TripName).To(vm => vm.TripName);
            BindingSet.Bind(_headerView).For(v => v.TripDate).To(vm => vm.TripDate);
            BindingSet.Bind(_headerView).For(v => v.TripDistance).To(vm => vm.TripDistance);
            BindingSet.Bind(_headerView).For(v => v.TripMode).To(vm => vm.TripMode);
            BindingSet.Bind(_headerView).For(v => v.EditCommand).To(vm => vm.OptionsCommand);
            
            // The "Visibility" converter turns the TripPathContainsGap flag into a view
            // visibility, so the gap info button appears only for trips whose path has a gap.
            BindingSet.Bind(_gapInfoButton)
                .For(nameof(ImageButton.Visibility))
                .To(vm => vm.TripPathContainsGap)
                .WithConversion("Visibility");
            BindingSet.Bind(_gapInfoButton).For(nameof(ImageButton.Click)).To(vm => vm.TripGapInfoCommand);
            
            return true;
        }

        /// <summary>
        /// Passed to the helper for WillPresentFullScreenMapInteraction, so map resources are given
        /// up before the full-screen map is shown.
        /// </summary>
        private void PrepareForFullScreenTransition()
        {
            ReleaseMapResources();
        }
        
        /// <summary>
        /// Passed to the helper for DidReturnFromFullScreenMapInteraction, so the embedded map
        /// takes its resources back once the full-screen map is gone.
        /// </summary>
        private void PrepareForReturnFromFullScreen()
        {
            ClaimMapResources();
        }

        /// <summary>
        /// Reads true while the placeholder is attached; the null-conditional lets the getter
        /// answer false before OnCreate has built the view.
        /// </summary>
        public bool TripHasNoPhotos
        {
            get => _photosEmptyStateView?.Parent != null;
            set
            {
                // Acts only when the state changes: setting true while attached, or false while
                // detached, does nothing. For example, true, true, false gives one AddView and one
                // RemoveView.
                if (value && _photosEmptyStateView.Parent == null)
                {
                    _waypointsContainer.AddView(_photosEmptyStateView);
                }
                else if (!value && _photosEmptyStateView.Parent != null)
                {
                    _waypointsContainer.RemoveView(_photosEmptyStateView);
                }
            }
        }
        
        /// <summary>
        /// Same pattern as TripHasNoPhotos, applied to the gear placeholder and the gear container.
        /// </summary>
        public bool TripHasNoGear
        {
            get => _gearEmptyStateView?.Parent != null;
            set
            {
                if (value && _gearEmptyStateView.Parent == null)
                {
                    _gearContainer.AddView(_gearEmptyStateView);
                }
                else if (!value && _gearEmptyStateView.Parent != null)
                {
                    _gearContainer.RemoveView(_gearEmptyStateView);
                }
            }
        }

        /// <summary>
        /// One flag drives both loading views, waypoints and gear, but the getter reports only the
        /// waypoints view. It can sit in the waypoints container alongside the empty-state
        /// placeholder, since the two flags are handled separately.
        /// </summary>
        public bool WaypointsLoading
        {
            get => _photosLoadingView?.Parent != null;
            set
            {
                if (value && _photosLoadingView.Parent == null)
                {
                    _waypointsContainer.AddView(_photosLoadingView);
                }
                else if (!value && _photosLoadingView.Parent != null)
                {
                    _waypointsContainer.RemoveView(_photosLoadingView);
                }
                
                // The gear loading view follows the same flag on its own, so a gear view already
                // in the matching state is left untouched while the waypoints view is still
                // updated.
                if (value && _gearLoadingView.Parent == null)
                {
                    _gearContainer.AddView(_gearLoadingView);
                }
                else if (!value && _gearLoadingView.Parent != null)
                {
                    _gearContainer.RemoveView(_gearLoadingView);
                }
            }
        }

        /// <summary>
        /// The getter hands back the wrapped interaction, or null before the binding has set one;
        /// each set replaces the previous helper.
        /// </summary>
        public IMvxInteraction WillPresentFullScreenMapInteraction
        {
            get => _willPresentFullScreenMapInteraction?.Interaction;
            set => _willPresentFullScreenMapInteraction = 
                new MvxInteractionHelper(value, PrepareForFullScreenTransition);
        }
        
        /// <summary>
        /// Mirrors WillPresentFullScreenMapInteraction, but its helper runs the callback that
        /// claims the map resources back.
        /// </summary>
        public IMvxInteraction DidReturnFromFullScreenMapInteraction
        {
            get => _didReturnFromFullScreenMapInteraction?.Interaction;
            set => _didReturnFromFullScreenMapInteraction = 
                new MvxInteractionHelper(value, PrepareForReturnFromFullScreen);
        }
    }
}
