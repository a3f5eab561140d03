/*
 * Shows a list of challenges for any view model derived from ChallengesViewModel, inside the main
 * screen's container, with a back button, a title and pull-to-refresh. OnCreateView inflates the
 * layout, keeps references to its views and attaches the recycler adapter. SetupModelBindings then
 * wires those views and the adapter to the view model. Because the bindings use the fields
 * assigned in OnCreateView, the views must exist before the bindings are set up.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using LorveNex.Droid.UI.Adapter.Challenges;
using MvvmCross;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.container_layout, true)]
    public class ChallengesFragment<T> : FragmentBase<T>
        where T : ChallengesViewModel
    {
        private TextView _backTextView;
        private TextView _titleTextView;
        private MvxSwipeRefreshLayout _refreshLayout;
        private MvxRecyclerView _recyclerView;
        private ChallengesByStatusRecyclerAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.view_challenges, container, false);

            _backTextView = view.FindViewById<TextView>(Resource.Id.backButton);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.title);
            _refreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refreshLayout);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

            // The back label uses the FontAwesome typeface, so its text can be drawn as an icon
            // glyph rather than plain letters.
            _backTextView.Typeface = FontAwesome;

            // The adapter gets the fragment's own binding context, cast to the Android binding
            // context, so each row it creates can bind against the same context.
            _adapter = new ChallengesByStatusRecyclerAdapter((IMvxAndroidBindingContext)BindingContext);
            _recyclerView.Adapter = _adapter;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_backTextView)
                      .For("Click")
                      .To(vm => vm.CloseCommand);

            BindingSet.Bind(_titleTextView)
                      .To(vm => vm.Title);

            BindingSet.Bind(_refreshLayout)
                      .For(v => v.RefreshCommand)
                      .To(vm => vm.RefreshDataCommand);

            // The spinner follows IsLoadingFreshData, so it shows while a refresh runs and hides
            // again once the view model clears the flag.
            BindingSet.Bind(_refreshLayout)
                      .For(v => v.Refreshing)
                      .To(vm => vm.IsLoadingFreshData);

            // The list contents come entirely from AllChallenges, and tapping a row runs
            // ChallengeSelectedCommand.
            BindingSet.Bind<ChallengesByStatusRecyclerAdapter>(_adapter)
                      .For(v => v.Items)
                      .To(vm => vm.AllChallenges);

            BindingSet.Bind<ChallengesByStatusRecyclerAdapter>(_adapter)
                      .For(v => v.ItemClick)
                      .To(vm => vm.ChallengeSelectedCommand);

            return true;
        }
    }
}
