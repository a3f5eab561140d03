/*
 * Provides one generic details screen shared by several gear kinds, and each concrete subclass
 * only fixes the view model, gear, data service and edit view model types. OnCreateView inflates a
 * collapsing header, a tabbed ViewPager and two recycler lists, one for attributes and one for
 * statistics, and SetupModelBindings then links them to the view model. Subclasses change the
 * attribute list through three hooks. The item template id and the view holder factory are read
 * during OnCreateView, and BindRecyclerAdapter is called at the end of SetupModelBindings.
 * RigDetailsFragment uses all three to show its attributes as a two-column grid.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.ViewPager.Widget;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Gear.Details;
using PelraRio.Domain.UserGear;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using LorveNex.Droid.Behaviors;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using LorveNex.Droid.Views.Subviews.Gear;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Gear.Details
{
    /// <summary>
    /// The constraints tie the view model to the same gear, data service and edit view model types
    /// that the attribute adapter is closed over.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.MainFragmentContainer, true)]
    public class BaseGearDetailsFragment<T, TGear, TDataService, TEditGearViewModel> : FragmentBase<T> where T : BaseUserGearDetailsViewModel<TGear, TDataService, TEditGearViewModel>
                                                                                                             where TGear : UserGear
                                                                                                             where TDataService : IUserGearDataService<TGear>
                                                                                                             where TEditGearViewModel : AddGearBaseViewModel<TGear>
    {
        #region interface elements

        AppBarLayout _appBarLayout;
        GearDetailsHeaderView _headerView;
        TextView _titleTextView;
        TextView _closeTextView;
        TextView _shareTextView;

        TabLayout _viewPagerTabBar;
        ViewPager _viewPager;

        /// <summary>
        /// These are protected so subclasses can reconfigure the lists after the base OnCreateView
        /// has run, as RigDetailsFragment does with its layout manager.
        /// </summary>
        protected MvxRecyclerView AttributesRecyclerView { get; private set; }
        protected MvxRecyclerView StatsRecyclerView { get; private set; }

        protected GearDetailsRecyclerAdapter<TGear, TDataService, TEditGearViewModel> GearDetailsRecyclerAdapter { get; private set; }
        protected AnglrRecyclerAdapter StatsRecyclerAdapter { get; private set; }

        #endregion

        #region setup

        /// <summary>
        /// This hook and ViewHolderFunc are read inside the base OnCreateView, so overrides must
        /// not depend on state that a subclass sets later in its own OnCreateView.
        /// </summary>
        protected virtual int RecyclerItemTemplateId => Resource.Layout.GearDetailsLayoutItem_AttributeItemView;

        protected virtual Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> ViewHolderFunc
        {
            // Each read returns a new factory; the attribute adapter receives it once, when it is
            // constructed.
            get => new Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder>((v, b) => new GearAttributeItemViewHolder(v, b));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A plain inflater is used rather than BindingInflate, so these views are connected
            // only by the bindings declared in SetupModelBindings.
            View view = inflater.Inflate(Resource.Layout.GearDetailsLayout_Original, container, false);

            _appBarLayout = view.FindViewById<AppBarLayout>(Resource.Id.GearDetailsAppBarLayout);
            _headerView = view.FindViewById<GearDetailsHeaderView>(Resource.Id.GearDetailsHeaderView);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.GearDetailsTitle);
            _closeTextView = view.FindViewById<TextView>(Resource.Id.GearDetailsClose);
            _shareTextView = view.FindViewById<TextView>(Resource.Id.GearDetailsShare);
            _viewPagerTabBar = view.FindViewById<TabLayout>(Resource.Id.GearDetailsHeaderTabBar);
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.GearDetailsViewPager);
            AttributesRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.GearDetailsRecyclerView);
            AttributesRecyclerView.ItemTemplateId = RecyclerItemTemplateId;
            StatsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.GearDetailsStatsRecyclerView);

            _closeTextView.Typeface = FontAwesome;
            _shareTextView.Typeface = FontAwesome;

            // The direct casts throw if BindingContext is not an Android binding context.
            GearDetailsRecyclerAdapter = new GearDetailsRecyclerAdapter<TGear, TDataService, TEditGearViewModel>((IMvxAndroidBindingContext)BindingContext, ViewHolderFunc);
            // The statistics list uses trip statistic view holders whatever the gear kind.
            StatsRecyclerAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new TripStatisticItemViewHolder(v, c));

            // bind recyclers
            AttributesRecyclerView.Adapter = GearDetailsRecyclerAdapter;
            StatsRecyclerView.Adapter = StatsRecyclerAdapter;

            // bind view pager
            _viewPager.OffscreenPageLimit = 2;
            _viewPager.Adapter = new GearDetailsPagerAdapter();
            // The tabs are generated from the pager adapter's pages and stay in sync with swipes.
            _viewPagerTabBar.SetupWithViewPager(_viewPager);
            ((CoordinatorLayout.LayoutParams)_appBarLayout.LayoutParameters).Behavior = new CollapsingHeaderAppBarLayoutBehavior();

            return view;
        }

        #endregion

        #region bindings

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // header
            BindingSet.Bind(_headerView).For(v => v.DataContext).To(vm => vm);

            // title
            BindingSet.Bind(_titleTextView).To(vm => vm.Title);

            // close/share
            BindingSet.Bind(_closeTextView).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(_shareTextView).For("Click").To(vm => vm.ShareCommand);

            // stats recycler
            BindingSet.Bind(StatsRecyclerAdapter)
                .For(v => v.ItemsSource)
                .To(vm => vm.StatisticViewModels);

            // share button visibility
            BindingSet.Bind(_shareTextView)
                .For("Visibility")
                .To(vm => vm.ShowShareButton)
                .WithConversion("Visibility");

            // Called last so that overrides can bind the attribute adapter to different sources
            // without touching the shared bindings above.
            BindRecyclerAdapter();

            return true;
        }

        protected virtual void BindRecyclerAdapter()
        {
            BindingSet.Bind(GearDetailsRecyclerAdapter)
                .For(v => v.ItemsSource)
                .To(vm => vm.AttributeViewModels);

            BindingSet.Bind(GearDetailsRecyclerAdapter)
                .For(v => v.ItemClick)
                .To(vm => vm.AttributeItemSelectedCommand);
        }
        #endregion
    }

    /// <summary>
    /// These empty subclasses only close the generic type, which gives each details view model a
    /// concrete fragment class.
    /// </summary>
    public class VesselDetailsFragment : BaseGearDetailsFragment<VesselDetailsViewModel, UserVessel, UserVesselDataService, PelraRio.Common.ViewModels.Gear.Vessels.Kayaks.AddKayakViewModel>
    { }

    public class LureDetailsFragment : BaseGearDetailsFragment<LureDetailsViewModel, UserLure, UserLureDataService, PelraRio.Common.ViewModels.Gear.Tackle.AddLureViewModel>
    { }

    public class BaitDetailsFragment : BaseGearDetailsFragment<BaitDetailsViewModel, UserBait, UserBaitDataService, PelraRio.Common.ViewModels.Gear.Tackle.AddBaitViewModel>
    { }

    public class FlyDetailsFragment : BaseGearDetailsFragment<FlyDetailsViewModel, UserFly, UserFlyDataService, PelraRio.Common.ViewModels.Gear.Tackle.AddFlyViewModel>
    { }

    /// <summary>
    /// Rigs are edited through the rod combo view model rather than a rig-specific one.
    /// </summary>
    public class RigDetailsFragment : BaseGearDetailsFragment<RigDetailsViewModel, UserRig, UserRigDataService, PelraRio.Common.ViewModels.Gear.RodCombos.AddRodComboViewModel>
    {
        /// <summary>
        /// Swaps the attribute list's item layout and view holder for the mixed grid versions; both
        /// are read during the base OnCreateView.
        /// </summary>
        protected override int RecyclerItemTemplateId => Resource.Layout.MixedGridItem_View;

        protected override Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> ViewHolderFunc
        {
            get => new Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder>((v, b) => new MixedGridItemViewHolder(v, b));
        }

        #region setup

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call must run first because it creates AttributesRecyclerView and
            // GearDetailsRecyclerAdapter, which are used below.
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // This is a two-span grid, and its span size lookup is given the attribute adapter.
            var layoutManager = new LorveNex.Droid.Views.LayoutManagers.ZaldevanGridLayoutManager(this.Context, 2);
            layoutManager.SetSpanSizeLookup(new LorveNex.Droid.Views.LayoutManagers.MixedGridLayoutSpanSizeLookup(GearDetailsRecyclerAdapter));
            AttributesRecyclerView.SetLayoutManager(layoutManager);

            return view;
        }
        #endregion

        #region bindings

        /// <summary>
        /// Replaces the base bindings entirely, so AttributeViewModels and
        /// AttributeItemSelectedCommand are not bound. Items come from MixedGridItems, and clicks
        /// go to ItemSelectedCommand.
        /// </summary>
        protected override void BindRecyclerAdapter()
        {
            BindingSet.Bind(GearDetailsRecyclerAdapter)
                .For(v => v.ItemsSource)
                .To(vm => vm.MixedGridItems);

            BindingSet.Bind(GearDetailsRecyclerAdapter)
                .For(v => v.ItemClick)
                .To(vm => vm.ItemSelectedCommand);
        }
        #endregion
    }
}
