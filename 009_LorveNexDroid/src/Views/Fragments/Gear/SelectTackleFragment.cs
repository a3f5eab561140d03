/*
 * Lists the user's tackle grouped by category, pushed over the gear selection form in the same
 * content view. A progress bar shows while the view model's tackle task runs. An empty-state view
 * built in code is added to its container whenever the view model reports nothing to show, and
 * removed otherwise.
 */
using PelraRio.Common.ViewModels.Gear;
using Android.OS;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using System.Linq.Expressions;
using LorveNex.Droid.Views.Subviews;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    /// <summary>
    /// addToBackStack keeps the replaced fragment on the stack, so closing this one can bring the
    /// selection form back.
    /// </summary>
    [MvxFragmentPresentation(typeof(SelectGearContainerViewModel), Resource.Id.ContentView, addToBackStack: true)]
    public class SelectTackleFragment : FragmentBase<SelectTackleViewModel>
    {
        private TextView _backButton;
        private AnglrRecyclerAdapter _dataAdapter;
        private MvxRecyclerView _recyclerView;
        private ProgressBar _progressBar;
        private RelativeLayout _emptyStateContainer;

        private EmptyStateView _emptyStateView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.SelectTackleFragment, container, false);

            _backButton = view.FindViewById<TextView>(Resource.Id.BackButton);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerView);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.ProgressBar);
            _emptyStateContainer = view.FindViewById<RelativeLayout>(Resource.Id.EmptyStateContainer);

            _backButton.Typeface = FontAwesome;

            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            // Each category row gets a UserGearTackleCategoryItemViewHolder bound through the
            // shared binding context.
            _dataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext,
                (v, c) => new UserGearTackleCategoryItemViewHolder(v, c));

            _recyclerView.Adapter = _dataAdapter;

            // The empty-state view must exist before SetupModelBindings, since the
            // ShouldShowEmptyState setter dereferences it without a null check.
            _emptyStateView = new EmptyStateView(Context);
            _emptyStateView.SetImage(Resource.Drawable.hands_stroke);
            _emptyStateView.SetTitle("No Gear Yet");
            _emptyStateView.SetFlavorText("Add your favorite items in the Gear tab\nto get these insights");
            
            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            
            BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(this).For(v => v.ShouldShowEmptyState).To(vm => vm.ShouldShowEmptyState);
            BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.UserTackleCategoryItems);
            // Binds visibility to the task's IsCompleted flag through the inverting converter.
            // While loading, false shows the bar; once the task completes, true hides it.
            BindingSet.Bind(_progressBar).For("Visibility").To(vm => vm.TackleNotifyTask.IsCompleted)
                .WithConversion("InvertedVisibility");
            return true;
        }

        public bool ShouldShowEmptyState
        {
            // The reverse of the sync check elsewhere: the empty state is showing only while its
            // view is attached. Before OnCreateView the null-conditional makes this read false.
            get => _emptyStateView?.Parent != null;
            set
            {
                // Checking Parent before adding or removing makes repeated pushes of the same
                // value do nothing, instead of adding the same child twice.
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
