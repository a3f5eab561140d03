/*
 * Presents the friends list as a fragment inside MainViewModel's activity, pairing FriendsPage
 * with FriendsViewModel through the generic fragment base.
 */
using LorveNex.Droid.Views.FormsFragments;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile.Friends;
using PelraRio.Forms.Views.Friends;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Friends
{
    
    /// <summary>
    /// Named attribute properties are set after the constructor runs, so AddToBackStack = true
    /// overrides the positional false and the friends screen is pushed onto the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, false,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false, AddToBackStack = true)]
    public class FriendsFragmentShim : FormsFragmentBase<FriendsPage, FriendsViewModel>
    {
	}
}
