/*
 * Shows popular gear in a pull-to-refresh list, hosted in the main content frame and added to the
 * back stack. OnCreateView builds an error-style empty state view in code, inflates the layout,
 * and attaches an AnglrRecyclerAdapter whose rows are ProductItemViewHolders. SetupModelBindings
 * then binds those fields, so it depends on OnCreateView running first. Pulling down runs
 * LoadPopularGearCommand, the spinner follows IsLoading, and ShouldShowEmptyState adds or removes
 * the empty state view inside its container.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;
using MvvmCross;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    [MvxFragmentPresentation(typeof(MainViewModel), 
        Resource.Id.content_frame, 
        true, 
        popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class PopularGearFragment : FragmentBase<PopularGearViewModel>
    {
        private TextView _backTextView;
        private MvxRecyclerView _recyclerView;
        private MvxSwipeRefreshLayout _swipeRefreshLayout;
        private RelativeLayout _emptyStateContainer;
        private EmptyStateView _emptyStateView;
        private AnglrRecyclerAdapter _dataAdapter;
        private bool _shouldShowEmptyState;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Created once per view creation and left detached until the ShouldShowEmptyState
            // setter attaches it.
            _emptyStateView = new EmptyStateView(this.Context);
            _emptyStateView.SetImage(Resource.Drawable.ZaldevanFeedEmptyStateIcon);
            _emptyStateView.SetTitle("Uh Oh!");
            _emptyStateView.SetFlavorText("We can't seem to\nget this info right now.");

            var view = this.BindingInflate(Resource.Layout.fragment_gear_popular, container, false);

            _backTextView = view.FindViewById<TextView>(Resource.Id.popular_gear_close);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.popular_gear_recyclerview);
            _swipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.popular_gear_feed_refresh);
            _emptyStateContainer = view.FindViewById<RelativeLayout>(Resource.Id.popular_gear_empty_container);

            this._recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));

            // The lambda is the adapter's view holder factory, so every row is a
            // ProductItemViewHolder.
            _dataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext,
                (v, c) => new ProductItemViewHolder(v, c));

            _recyclerView.Adapter = _dataAdapter;

            _backTextView.Typeface = FontAwesome;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            this.BindingSet.Bind(_backTextView).For("Click").To(vm => vm.CloseCommand);
            this.BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.PopularGearItemViewModels);
            // The adapter's CellAppearingCommand is taken from PopularGearItemAppearingCommand on
            // the view model.
            this.BindingSet.Bind(_dataAdapter).For(v => v.CellAppearingCommand).To(vm => vm.PopularGearItemAppearingCommand);
            this.BindingSet.Bind(this).For(v => v.ShouldShowEmptyState).To(vm => vm.ShouldShowEmptyState);

            // Refresh uses two bindings. The pull gesture runs LoadPopularGearCommand, and
            // Refreshing mirrors IsLoading, so the spinner stops only when the view model reports
            // that loading has ended.
            this.BindingSet.Bind(_swipeRefreshLayout).For(v => v.RefreshCommand).To(vm => vm.LoadPopularGearCommand);
            this.BindingSet.Bind(_swipeRefreshLayout).For(v => v.Refreshing).To(vm => vm.IsLoading);

            return true;
        }

        public bool ShouldShowEmptyState
        {
            get => _shouldShowEmptyState;
            set
            {
                _shouldShowEmptyState = value;

                // The Parent checks make the toggle idempotent. Setting true twice adds the view
                // once, which matters because Android rejects adding a view that already has a
                // parent. Setting false while the view is detached does nothing.
                if (value && _emptyStateView.Parent == null)
                {
                    _emptyStateContainer.AddView(_emptyStateView);
                }
                else if (!value && _emptyStateView.Parent != null)
                {
                    _emptyStateContainer.RemoveView(_emptyStateView);
                }
            }
        }
    }
}
