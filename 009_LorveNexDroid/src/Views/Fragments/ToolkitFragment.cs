/*
 * Shows the toolkit view model as an MvvmCross dialog fragment built on BottomSheetBase. Its UI
 * comes entirely from the bound fragment_toolkit layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments
{
    [MvxDialogFragmentPresentation]
    public class ToolkitFragment : BottomSheetBase<ToolkitViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call's return value is dropped. The freshly inflated, unattached toolkit
            // layout becomes the fragment's view.
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(Resource.Layout.fragment_toolkit, null);
        }
    }
}
