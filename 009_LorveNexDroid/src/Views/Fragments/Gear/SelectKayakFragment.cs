/*
 * Shows the user's kayaks as a vertical list to pick from, with a back button, a loading indicator
 * and an empty-state message. OnCreateView inflates the layout, looks up the views and builds the
 * list adapter and the empty-state view. SetupModelBindings then connects them to the view model,
 * so it relies on those fields having been set first. The bound ShouldShowEmptyState property
 * attaches or detaches the empty-state view from its container as the view model's flag changes.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using AndroidX.RecyclerView.Widget;

using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;

using PelraRio.Common;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;

using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    /// <summary>
    /// Presented inside content_frame of the MainViewModel host and not added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: false)]
    public class SelectKayakFragment : FragmentBase<SelectKayakViewModel>
    {
        TextView _backButton;
        AnglrRecyclerAdapter _dataAdapter;
        MvxRecyclerView _recyclerView;
        ProgressBar _progressBar;
        RelativeLayout _emptyStateContainer;
        EmptyStateView _emptyStateView;
        /// <summary>
        /// Backing value for ShouldShowEmptyState; the setter also changes the view tree.
        /// </summary>
        bool _shouldShowEmptyState;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned is the bound one inflated below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate ties bindings declared in the layout to this fragment's binding
            // context; attachToRoot is false because the fragment manager attaches the returned
            // view itself.
            var view = this.BindingInflate(Resource.Layout.SelectKayakFragment, container, attachToRoot: false);

            _backButton = view.FindViewById<TextView>(Resource.Id.selectKayakBackButton);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.selectKayakRecycler);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.selectKayakLoadingIndicator);
            _emptyStateContainer = view.FindViewById<RelativeLayout>(Resource.Id.fragmentSelectKayakEmptyStateContainer);

            _backButton.Typeface = FontAwesome;

            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            // The adapter shares the fragment's binding context, and the factory gives every row a
            // UserKayakItemViewHolder.
            _dataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new UserKayakItemViewHolder(v, c));
            _recyclerView.Adapter = _dataAdapter;

            // Built once here but left detached; only ShouldShowEmptyState adds it to the
            // container.
            _emptyStateView = new EmptyStateView(Context);
            _emptyStateView.SetImage(Resource.Drawable.NoPhoto);
            _emptyStateView.SetTitle("No Gear Yet");
            _emptyStateView.SetFlavorText("Add your favorite items in the Gear tab\nto get these insights");

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(this).For(v => v.ShouldShowEmptyState).To(vm => vm.ShowEmptyState);

            BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.UserKayaksItems);
            BindingSet.Bind(_dataAdapter).For(v => v.ItemClick).To(vm => vm.KayakItemSelectedCommand);
            // The bar shows while KayakNotifyTask is still running: IsCompleted false becomes
            // visible through the inverted converter, and true hides it.
            BindingSet.Bind(_progressBar).For("Visibility").To(vm => vm.KayakNotifyTask.IsCompleted).WithConversion("InvertedVisibility");

            return true;
        }

        public bool ShouldShowEmptyState 
        {
            get { return _shouldShowEmptyState; }
            // The Parent checks make repeated values harmless: a second true does not add the view
            // twice, which Android would reject, and a second false does not remove it again. It
            // needs _emptyStateView, so it must not run before OnCreateView.
            set
            {
                _shouldShowEmptyState = value;

                if (value)
                {
                    if (_emptyStateView.Parent == null)
                    {
                        _emptyStateContainer.AddView(_emptyStateView);
                    }
                }
                else
                {
                    if (_emptyStateView.Parent != null)
                    {
                        _emptyStateContainer.RemoveView(_emptyStateView);
                    }
                }
            }
        }
    }
}
