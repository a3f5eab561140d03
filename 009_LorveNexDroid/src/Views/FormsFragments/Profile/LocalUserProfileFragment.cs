/*
 * Gives the profile view model the device status bar height, in pixels, before the shared Forms
 * fragment setup runs.
 */
using Android.OS;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Forms.Views.Profile;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
    /// <summary>
    /// Profile fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class LocalUserProfileFragment : FormsFragmentBase<UserProfilePage, LocalUserProfileViewModel>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate, which builds the page bound to this view model.
            ViewModel.StatusBarHeight = GetHeight();
            base.OnCreate(savedInstanceState);
        }
        public int GetHeight()
        {
            // This stays -1 when the platform dimension is missing, because an identifier of 0
            // means the resource was not found.
            int result = -1;
            int resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result = Activity.Resources.GetDimensionPixelSize(resourceId);
            }
            return result;
        }
    }
}
