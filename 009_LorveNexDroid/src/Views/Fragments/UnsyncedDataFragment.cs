/*
 * Lists unsynced entities in a fragment hosted by the main view model's activity and added to the
 * back stack, with pull-to-refresh. OnCreateView inflates the layout and caches the back button,
 * swipe layout and list view. SetupModelBindings then binds these to the view model's commands and
 * data, so it relies on those fields having been assigned first.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments
{
    [MvxFragmentPresentation(activityHostViewModelType: typeof(MainViewModel), 2131231632, addToBackStack: true)]
    public class UnsyncedDataFragment : FragmentBase<UnsyncedDataViewModel>
    {
        private ImageButton BackButton;
        private MvxSwipeRefreshLayout SwipeRefreshLayout;
        private MvxListView ListView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_unsynced_data, null);

            BackButton = view.FindViewById<ImageButton>(Resource.Id.unsynced_back_imagebutton);
            SwipeRefreshLayout = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.unsynced_swipe_layout);
            ListView = view.FindViewById<MvxListView>(Resource.Id.unsynced_listview);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(BackButton)
                      .For("Click")
                      .To(vm => vm.CloseCommand);

            // A swipe gesture runs RefreshDataCommand, and the Refreshing indicator is driven by
            // IsLoadingData.
            BindingSet.Bind(SwipeRefreshLayout).For(v => v.RefreshCommand).To(vm => vm.RefreshDataCommand);
            BindingSet.Bind(SwipeRefreshLayout).For(v => v.Refreshing).To(vm => vm.IsLoadingData);
            // The list rows come from UnsyncedEntities.
            BindingSet.Bind(ListView)
                .For(v => v.ItemsSource)
                .To(vm => vm.UnsyncedEntities);
            // MvxListView passes the tapped row's item to ItemSelectedCommand.
            BindingSet.Bind(ListView)
               .For(v => v.ItemClick)
               .To(vm => vm.ItemSelectedCommand);

            // The returned value comes from the base implementation, which runs after these
            // bindings are registered.
            return base.SetupModelBindings();
        }
    }
}
