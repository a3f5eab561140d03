/*
 * Shows the user's gear in three tabs (tackle, rod combos and kayaks), held in a ViewPager that is
 * linked to a TabLayout. Each tab has a recycler view whose adapter is bound to a view-model
 * collection. OnCreate builds four empty-state views once, one for the whole pager and one per
 * tab. Bound boolean properties later attach or detach each one in its container. A progress bar
 * and the tab strip swap visibility on the view model's load task. Two view-model interactions
 * trigger a heartbeat animation on the add button and a jump to a tab by index.
 */
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using Google.Android.Material.Tabs;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using static Android.Views.View;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    /// <summary>
    /// MvvmCross presents this fragment in the MainViewModel host's view_pump container and adds it
    /// to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.view_pump, true)]
    public class UserGearFragment : FragmentBase<UserGearViewModel>
    {
        /// <summary>
        /// Hosts the global empty state. The three per-tab containers below host the per-tab empty
        /// states.
        /// </summary>
        RelativeLayout _viewPagerContainer;
        RelativeLayout _tackleContainer;
        RelativeLayout _rodCombosContainer;
        RelativeLayout _kayaksContainer;
        TextView _backButton;
        TextView _addGearButton;
        TabLayout _tabLayout;
        AndroidX.ViewPager.Widget.ViewPager _viewPager;
        MvxRecyclerView _tackleRecyclerView;
        MvxRecyclerView _rodCombosRecyclerView;
        MvxRecyclerView _kayaksRecyclerView;
        AnglrRecyclerAdapter _tackleDataAdapter;
        AnglrRecyclerAdapter _rodComboDataAdapter;
        AnglrRecyclerAdapter _kayakDataAdapter;
        EmptyStateView _globalEmptyStateView;
        EmptyStateView _tackleEmptyStateView;
        EmptyStateView _rodCombosEmptyStateView;
        EmptyStateView _kayakEmptyStateView;
        ProgressBar _progressBar;

        /// <summary>
        /// Each helper pairs a view-model interaction with the local callback that handles it. A
        /// new helper is built on every set of the matching property.
        /// </summary>
        MvxInteractionHelper _emphasizeMyGearButtonInteraction;
        MvxInteractionHelper<int> _jumpSubtabInteraction;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // These views are created once per fragment instance, before any view exists. They
            // stay detached until a ShouldShow… setter receives true.
            _globalEmptyStateView = new EmptyStateView(this.Context);
            _globalEmptyStateView.SetImage(Resource.Drawable.gear_one);
            _globalEmptyStateView.SetTitle("Add your gear");
            _globalEmptyStateView.SetFlavorText("Add your favorite tackle items and rod combos to gain insights into your fishing activity");

            _tackleEmptyStateView = new EmptyStateView(this.Context);
            _tackleEmptyStateView.SetImage(Resource.Drawable.gear_one);
            _tackleEmptyStateView.SetTitle("Add your tackle");
            _tackleEmptyStateView.SetFlavorText("Add your favorite tackle items to gain insights into your fishing activity");

            _rodCombosEmptyStateView = new EmptyStateView(this.Context);
            _rodCombosEmptyStateView.SetImage(Resource.Drawable.gear_one);
            _rodCombosEmptyStateView.SetTitle("Add your Rod Combos");
            _rodCombosEmptyStateView.SetFlavorText("Add your favorite rod combos to gain insights into your fishing activity");

            _kayakEmptyStateView = new EmptyStateView(this.Context);
            _kayakEmptyStateView.SetImage(Resource.Drawable.gear_one);
            _kayakEmptyStateView.SetTitle("Add your Kayaks");
            _kayakEmptyStateView.SetFlavorText("Add your kayaks to gain insights into your fishing activity");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded in favour of the inflated layout.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_user_gear, container, false);

            _backButton = view.FindViewById<TextView>(Resource.Id.txt_backButton);
            _addGearButton = view.FindViewById<TextView>(Resource.Id.txt_addGearButton);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            _viewPagerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlt_viewPagerContainer);
            _viewPager = view.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewPager);
            _tackleContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlt_tackleContainer);
            _rodCombosContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlt_rodCombosContainer);
            _kayaksContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlt_kayaksContainer);
            _tackleRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.rec_tackle);
            _rodCombosRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.rec_rodCombos);
            _kayaksRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.rec_kayaks);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.pbr_progressBar);

            // With three pages, a limit of 3 keeps every page alive, so no tab's recycler view is
            // torn down while the user switches tabs.
            _viewPager.OffscreenPageLimit = 3;
            _viewPager.Adapter = new MyGearPagerAdapter();
            // SetupWithViewPager fills the tab strip from the pager adapter's pages and keeps tab
            // selection and paging in sync.
            _tabLayout.SetupWithViewPager(_viewPager);
            _backButton.Typeface = FontAwesome;
            _addGearButton.Typeface = FontAwesome;

            // Each list scrolls vertically and is not reversed.
            _tackleRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false));
            // The factory lambda decides which view holder each list uses. The adapters are
            // created here so SetupModelBindings can bind their ItemsSource.
            _tackleDataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new UserGearTackleCategoryItemViewHolder(v, c));
            _tackleRecyclerView.Adapter = _tackleDataAdapter;

            _rodCombosRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false));
            _rodComboDataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new UserGearRodComboCategoryItemViewHolder(v, c));
            _rodCombosRecyclerView.Adapter = _rodComboDataAdapter;

            _kayaksRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false));
            _kayakDataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new UserKayakItemViewHolder(v, c));
            _kayaksRecyclerView.Adapter = _kayakDataAdapter;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(_addGearButton).For("Click").To(vm => vm.AddGearCommand);

            // Each adapter is fed by its own view-model collection. Only the kayak list binds
            // ItemClick to a command.
            BindingSet.Bind(_tackleDataAdapter).For(v => v.ItemsSource).To(vm => vm.UserTackleCategoryItems);
            BindingSet.Bind(_rodComboDataAdapter).For(v => v.ItemsSource).To(vm => vm.UserRodComboCategoryItems);
            BindingSet.Bind(_kayakDataAdapter).For(v => v.ItemsSource).To(vm => vm.UserKayaksItems);
            BindingSet.Bind(_kayakDataAdapter).For(v => v.ItemClick).To(vm => vm.KayakItemSelectedCommand);

            // Both bindings read the same IsCompleted flag with opposite converters. While loading
            // (false) the progress bar shows and the tabs are hidden; once complete (true) it
            // flips.
            BindingSet.Bind(_progressBar).For("Visibility").To(vm => vm.LoadGearNotifyTask.IsCompleted).WithConversion("InvertedVisibility");
            BindingSet.Bind(_tabLayout).For("Visibility").To(vm => vm.LoadGearNotifyTask.IsCompleted).WithConversion("Visibility");

            // The view-model flags drive the property setters below, which attach or detach each
            // empty-state view.
            BindingSet.Bind(this).For(v => v.ShouldShowGlobalEmptyState).To(vm => vm.ShouldShowGlobalEmptyState);
            BindingSet.Bind(this).For(v => v.ShouldShowTackleEmptyState).To(vm => vm.ShouldShowTackleEmptyState);
            BindingSet.Bind(this).For(v => v.ShouldShowRodCombosEmptyState).To(vm => vm.ShouldShowRodComboEmptyState);
            BindingSet.Bind(this).For(v => v.ShouldShowKayakEmptyState).To(vm => vm.ShouldShowKayakEmptyState);
            // Binding the interactions here routes view-model requests to AnimateAddGearButton and
            // SubtabJumpRequested.
            BindingSet.Bind(this).For(v => v.EmphasizeMyGearButtonInteraction).To(vm => vm.EmphasizeMyGearButtonInteraction);
            BindingSet.Bind(this).For(v => v.JumpSubtabInteraction).To(vm => vm.JumpSubtabInteraction);

            return true;
        }

        private void AnimateAddGearButton()
        {
            // Skips the animation when the fragment has no Context, because loading the animation
            // resource needs one.
            if (this.Context != null)
            {
                _addGearButton.StartAnimation(AnimationUtils.LoadAnimation(this.Context, Resource.Animation.heartbeat));
            }
        }

        private void SubtabJumpRequested(int tabIndex)
        {
            // tabIndex must name an existing tab, from 0 up to the tab count minus 1, because
            // GetTabAt returns null otherwise.
            _tabLayout.GetTabAt(tabIndex).Select();
        }

        /// <summary>
        /// The getter reads the state from whether the view has a parent, and ?. yields false
        /// before OnCreate. The setter adds the view only while it is detached and removes it only
        /// while it is attached. Repeated sets with the same value do nothing, and the view is
        /// never added twice.
        /// </summary>
        public bool ShouldShowGlobalEmptyState
        {
            get => _globalEmptyStateView?.Parent != null;

            set
            {
                if (value)
                {
                    if (_globalEmptyStateView.Parent == null)
                    {
                        _viewPagerContainer.AddView(_globalEmptyStateView);
                    }
                }
                else
                {
                    if (_globalEmptyStateView.Parent != null)
                    {
                        _viewPagerContainer.RemoveView(_globalEmptyStateView);
                    }
                }
            }
        }

        /// <summary>
        /// The same attach and detach pattern, applied to the tackle tab's container.
        /// </summary>
        public bool ShouldShowTackleEmptyState
        {
            get => _tackleEmptyStateView?.Parent != null;

            set
            {
                if (value)
                {
                    if (_tackleEmptyStateView.Parent == null)
                    {
                        _tackleContainer.AddView(_tackleEmptyStateView);
                    }
                }
                else
                {
                    if (_tackleEmptyStateView.Parent != null)
                    {
                        _tackleContainer.RemoveView(_tackleEmptyStateView);
                    }
                }
            }
        }

        /// <summary>
        /// The same pattern for the rod combos tab.
        /// </summary>
        public bool ShouldShowRodCombosEmptyState
        {
            get => _rodCombosEmptyStateView?.Parent != null;

            set
            {
                if (value)
                {
                    if (_rodCombosEmptyStateView.Parent == null)
                    {
                        _rodCombosContainer.AddView(_rodCombosEmptyStateView);
                    }
                }
                else
                {
                    if (_rodCombosEmptyStateView.Parent != null)
                    {
                        _rodCombosContainer.RemoveView(_rodCombosEmptyStateView);
                    }
                }
            }
        }

        /// <summary>
        /// The same pattern for the kayaks tab.
        /// </summary>
        public bool ShouldShowKayakEmptyState
        {
            get => _kayakEmptyStateView?.Parent != null;

            set
            {
                if (value)
                {
                    if (_kayakEmptyStateView.Parent == null)
                    {
                        _kayaksContainer.AddView(_kayakEmptyStateView);
                    }
                }
                else
                {
                    if (_kayakEmptyStateView.Parent != null)
                    {
                        _kayaksContainer.RemoveView(_kayakEmptyStateView);
                    }
                }
            }
        }

        /// <summary>
        /// Setting wraps the new interaction with AnimateAddGearButton as its handler. Getting
        /// returns the wrapped interaction, or null if none was set.
        /// </summary>
        public IMvxInteraction EmphasizeMyGearButtonInteraction { get => _emphasizeMyGearButtonInteraction?.Interaction; set => _emphasizeMyGearButtonInteraction = new MvxInteractionHelper(value, AnimateAddGearButton); }
        /// <summary>
        /// The int payload is the tab index handed to SubtabJumpRequested.
        /// </summary>
        public IMvxInteraction<int> JumpSubtabInteraction { get => _jumpSubtabInteraction?.Interaction; set => _jumpSubtabInteraction = new MvxInteractionHelper<int>(value, SubtabJumpRequested); }
    }
}
