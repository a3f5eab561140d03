/*
 * Lists the user's rod combo categories while selecting gear. The fragment is shown in the
 * select-gear container's frame rather than the main one, and is added to the back stack.
 * OnCreateView connects the list to an AnglrRecyclerAdapter with
 * UserGearRodComboCategoryItemViewHolder rows and prepares a detached "No Gear Yet" empty state
 * view. SetupModelBindings then binds the back button, the list, a loading indicator and the empty
 * state flag, using the fields assigned in OnCreateView.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.Gear;
using MvvmCross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    [MvxFragmentPresentation(typeof(SelectGearContainerViewModel),
        Resource.Id.select_gear_content_frame,
        true,
        popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class SelectRodComboFragment : FragmentBase<SelectRodComboViewModel>
    {
        private TextView _backButton;
        private AnglrRecyclerAdapter _dataAdapter;
        private MvxRecyclerView _recyclerView;
        private ProgressBar _progressBar;
        private RelativeLayout _emptyStateContainer;
        private EmptyStateView _emptyStateView;
        private bool _shouldShowEmptyState;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_select_rod_combo, container, false);

            _backButton = view.FindViewById<TextView>(Resource.Id.select_rod_combo_back_textview);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.select_rod_combo_recyclerview);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.select_rod_combo_loading);
            _emptyStateContainer = view.FindViewById<RelativeLayout>(Resource.Id.select_rod_combo_empty_container);

            _backButton.Typeface = FontAwesome;

            this._recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));

            _dataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext,
                (v, c) => new UserGearRodComboCategoryItemViewHolder(v, c));
            _recyclerView.Adapter = _dataAdapter;

            // Built after inflation but not attached; the ShouldShowEmptyState setter decides when
            // it enters the container.
            _emptyStateView = new EmptyStateView(this.Context);
            _emptyStateView.SetImage(Resource.Drawable.ZaldevanRodComboEmptyStateIcon);
            _emptyStateView.SetTitle("No Gear Yet");
            _emptyStateView.SetFlavorText("Add your favorite items in the Gear tab\nto get these insights");

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            this.BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);

            // The flag is bound to this fragment, so each change runs the setter below.
            this.BindingSet.Bind(this).For(v => v.ShouldShowEmptyState).To(vm => vm.ShouldShowEmptyState);
            this.BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.UserRodComboCategoryItems);

            // Through the InvertedVisibility converter, the progress bar shows while
            // LoadRigsNotifyTask has not completed and hides once it has. For example, IsCompleted
            // false gives Visible.
            this.BindingSet.Bind(_progressBar).For(v => v.Visibility)
                     .To(vm => vm.LoadRigsNotifyTask.IsCompleted)
                     .WithConversion("InvertedVisibility");

            return true;
        }

        public bool ShouldShowEmptyState
        {
            get => _shouldShowEmptyState;
            set
            {
                _shouldShowEmptyState = value;

                // The same guarded add and remove as a toggle. Repeated true values attach the
                // view only once, and false on a detached view does nothing, so a view that
                // already has a parent is never added again.
                if (value)
                {
                    if (_emptyStateView.Parent == null) 
                        _emptyStateContainer.AddView(_emptyStateView);
                }
                else
                {
                    if (_emptyStateView.Parent != null)
                        _emptyStateContainer.RemoveView(_emptyStateView);
                }
            }
        }
    }
}
