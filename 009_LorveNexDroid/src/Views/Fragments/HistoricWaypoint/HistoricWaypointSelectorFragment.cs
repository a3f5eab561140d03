/*
 * Shows a bottom sheet for picking a historic waypoint, with its layout inflated with MvvmCross
 * bindings to HistoricWaypointSelectorViewModel.
 */
using Android.OS;
using Android.Views;
using PelraRio.Common.ViewModels.FishMode;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.HistoricWaypoint
{
    [MvxDialogFragmentPresentation()]
    public class HistoricWaypointSelectorFragment : BottomSheetBase<HistoricWaypointSelectorViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With a null root, no parent layout params are applied here. The fragment's dialog
            // attaches the returned view, and the base result is not used.
            var view = this.BindingInflate(Resource.Layout.history_waypoints_selector, null);
            return view;
        }        
    }
}
