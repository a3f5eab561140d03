/*
 * Presents another user's profile as a fragment in MainViewModel's frame_container and gives its
 * view model the device's status bar height. OnCreate reads the height from Android's system
 * resources and stores it on the view model before base creation runs.
 */
using Android.OS;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Forms.Views.Profile;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
        int.MinValue, int.MinValue,
        int.MinValue,    
        int.MinValue,
        int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false)]
    public class OtherUserProfileFragment : FormsFragmentBase<UserProfilePage, OtherUserProfileViewModel>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            // ViewModel is read before base.OnCreate, so it must already be set here; the height
            // is then in place before the page is built.
            ViewModel.StatusBarHeight = GetHeight();
            base.OnCreate(savedInstanceState);
        }

        public int GetHeight()
        {
            int result = -1;
            // This looks up the platform's own status_bar_height dimension by name in the android
            // package, not in the app's resources.
            int resourceId = Activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            // GetIdentifier returns 0 when no such resource exists, and in that case -1 is
            // returned; a 24dp bar at density 3 gives 72 pixels.
            if (resourceId > 0)
            {
                result = Activity.Resources.GetDimensionPixelSize(resourceId);
            }

            return result;
        }
    }
}
