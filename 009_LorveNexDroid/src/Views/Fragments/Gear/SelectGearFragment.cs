/*
 * Shows the gear selection form inside the container activity's content view. It has tackle and
 * rod combo pickers that show the chosen names, plus Save and Clear buttons. A wait-for-sync
 * placeholder is built in code and added to or removed from its container based on the view
 * model's InitialTackleSyncIsComplete flag. While waiting, the Clear button is hidden, and the
 * placeholder's button runs RecheckInitialTackleSyncStatus.
 */
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Domain.UserGear;
using Android.OS;
using Android.Runtime;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Android.Widget;
using LorveNex.Droid.Views.Subviews.Controls.FormControls;
using LorveNex.Droid.Views.Subviews;
using System.Linq.Expressions;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    [MvxFragmentPresentation(typeof(SelectGearContainerViewModel), Resource.Id.ContentView)]
    public class SelectGearFragment : FragmentBase<SelectGearViewModel>
    {
        private TextView _backButton;
        private ActionFormControl _tackleFormControl;
        private ActionFormControl _rodComboFormControl;
        private Button _clearButton;
        private Button _saveButton;

        /// <summary>
        /// Whether this view has a parent is the only state behind InitialTackleSyncIsComplete; no
        /// separate flag is stored.
        /// </summary>
        private EmptyStateView _waitForSyncView;
        private LinearLayout _waitForSyncContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The placeholder is created before inflation and binding, because the binding's first
            // push of InitialTackleSyncIsComplete dereferences it in the setter.
            _waitForSyncView = new EmptyStateView(Context);
            _waitForSyncView.SetImage(Resource.Drawable.fishing_rod_stroke);
            _waitForSyncView.SetTitle("Hang tight!");
            _waitForSyncView.SetFlavorText("We're syncing down\nour gear catalog.\n\nIt'll just be a minute!");
            _waitForSyncView.SetButtonText("Check Again");

            // The view is inflated against the container without attaching it; the fragment
            // manager attaches the returned view.
            var view = this.BindingInflate(Resource.Layout.SelectGearFragment, container, false);

            _backButton = view.FindViewById<TextView>(Resource.Id.BackButton);
            _tackleFormControl = view.FindViewById<ActionFormControl>(Resource.Id.TackleFormControl);
            _rodComboFormControl = view.FindViewById<ActionFormControl>(Resource.Id.RodComboFormControl);

            _clearButton = view.FindViewById<Button>(Resource.Id.ClearButton);
            _saveButton = view.FindViewById<Button>(Resource.Id.SaveButton);

            _waitForSyncContainer = view.FindViewById<LinearLayout>(Resource.Id.WaitForSyncSyncContainer);

            _backButton.Typeface = FontAwesome;
            
            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            
            BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);

            // Tapping a row runs the picker command, and ValueText mirrors the current selection's
            // name so the row shows what was chosen.
            BindingSet.Bind(_tackleFormControl).For("Click").To(vm => vm.SelectTackleCommand);
            BindingSet.Bind(_tackleFormControl).For(v => v.ValueText).To(vm => vm.SelectedTackleName);

            BindingSet.Bind(_rodComboFormControl).For("Click").To(vm => vm.SelectRodComboCommand);
            BindingSet.Bind(_rodComboFormControl).For(v => v.ValueText).To(vm => vm.SelectedRodComboName);

            BindingSet.Bind(this).For(v => v.InitialTackleSyncIsComplete).To(vm => vm.InitialTackleSyncIsComplete);
            BindingSet.Bind(_waitForSyncView).For(v => v.ActionCommand).To(vm => vm.RecheckInitialTackleSyncStatus);
            
            // With no For, these rely on the default binding property for Button, so a tap runs
            // the command.
            BindingSet.Bind(_saveButton).To(vm => vm.SaveCommand);
            BindingSet.Bind(_clearButton).To(vm => vm.ClearCommand);
            
            return true;
        }

        public bool InitialTackleSyncIsComplete
        {
            // A detached placeholder means sync is done. Before OnCreateView the null-conditional
            // makes this read true.
            get => _waitForSyncView?.Parent == null;
            set
            { 
                // The parent checks make the setter safe to repeat. Pushing true twice removes
                // nothing twice, and pushing false twice does not try to add a view that already
                // has a parent, which Android rejects.
                if (value)
                {
                    if (_waitForSyncView.Parent != null)
                    {
                        _waitForSyncContainer.RemoveView(_waitForSyncView);
                        // The Clear button is shown only once the catalog is available and hidden
                        // again whenever the placeholder returns.
                        _clearButton.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    if (_waitForSyncView.Parent == null)
                    {
                        _waitForSyncContainer.AddView(_waitForSyncView);
                        _clearButton.Visibility = ViewStates.Gone;
                    }
                }
            }
        }
    }
}
