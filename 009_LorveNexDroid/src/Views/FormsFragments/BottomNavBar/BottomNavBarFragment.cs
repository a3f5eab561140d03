/*
 * Presents the bottom navigation bar as a fragment hosted by MainViewModel's activity, pairing
 * BottomNavBarPage with BottomNavBarViewModel through the generic fragment base.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Forms.Views.BottomNavBar;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.BottomNavBar
{
    /// <summary>
    /// It goes into the fragcontaineractivity container, not frame_container, and stays off the
    /// back stack through both the positional flag and the named property.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.fragcontaineractivity, false,
        int.MinValue, int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue, null, false, null, "", MvxPopBackStack.LastFragment, false, AddToBackStack = false)]
    public class BottomNavBarFragment : FormsFragmentBase<BottomNavBarPage, BottomNavBarViewModel>
    {       
    }
   
}
