/*
 * Shows a bottom sheet that lists waypoint types under a header bound to the page title; tapping
 * an item runs the view model's TypeSelectedCommand. The view model can also ask for a waypoint
 * name through a separate text-input interaction. This fragment answers that request with
 * InteractionHelper.GetInputFromUser rather than through the base text-input path.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common;
using PelraRio.Common.Models;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Helpers;
using LorveNex.Droid.UI.Adapter;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using ActionSheet = LorveNex.Droid.Views.Subviews.ActionSheet;
using AlertDialog = Android.App.AlertDialog;
using DialogInterface = Android.Content.IDialogInterface;

namespace LorveNex.Droid.Views.Fragments
{
    [MvxDialogFragmentPresentation]
    public class WaypointSelectorFragment : BottomSheetBase<WaypointTypeSelectionViewModel>
    {
        private TextView _headerTextView;
        private MvxListView _listView;

        /// <summary>
        /// Kept separate from the base class's TextInputInteraction and set only through the
        /// one-way binding in SetupModelBindings.
        /// </summary>
        private MvxInteractionHelper<TextInputAction> _interactionHelperWaypointName;
        public IMvxInteraction<TextInputAction> InteractionWaypointName
        {
            get => _interactionHelperWaypointName?.Interaction;
            set
            {
                // The earlier helper is detached first, so when the binding sets a new interaction
                // or null, only the new one (if any) still reaches this fragment.
                if (_interactionHelperWaypointName?.Interaction != null)
                    _interactionHelperWaypointName.Interaction = null;
                _interactionHelperWaypointName = new MvxInteractionHelper<TextInputAction> (value, OnNameWaypointRequested);
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_waypoint_selector, null);
            _headerTextView = view.FindViewById<TextView>(Resource.Id.header_textview);
            // SetupModelBindings reads these fields, so they must be filled here before the
            // bindings are added.
            _listView = view.FindViewById<MvxListView>(Resource.Id.mvx_list_view);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_headerTextView).To(vm => vm.PageTitle);

            BindingSet.Bind(_listView).For(v => v.ItemsSource).To((WaypointTypeSelectionViewModel vm) => vm.WaypointItems);
            BindingSet.Bind(_listView).For(v => v.ItemClick).To((WaypointTypeSelectionViewModel vm) => vm.TypeSelectedCommand);

            // The name binding is added only while no helper exists. Once the setter has run,
            // later calls to SetupModelBindings for a recreated view do not add it again. OneWay
            // passes the view model's interaction to the view and never back.
            if (_interactionHelperWaypointName == null)
                BindingSet.Bind (this).For (view => view.InteractionWaypointName).To (viewModel => viewModel.RequestWaypointNameInteraction).OneWay ();

            return true;
        }

        /// <summary>
        /// Passes both the activity and the context along with the request, so InteractionHelper
        /// can collect the name from the user.
        /// </summary>
        private void OnNameWaypointRequested(TextInputAction nameTheWaypoint)
        {
            InteractionHelper.GetInputFromUser(Activity, Context, nameTheWaypoint);
        }
    }
}
