/*
 * Shows a bottom sheet for choosing a pack, with its layout inflated with bindings to
 * PackSelectorViewModel; the view the base call returns is not used.
 */
using Android.OS;
using Android.Views;
using PelraRio.Common.ViewModels.FishMode;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.Views.Fragments.HistoricWaypoint
{
    public class PackSelectorFragment : BottomSheetBase<PackSelectorViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.waterfeature_pack_selector, null);
            return view;
        }        
    }
}
