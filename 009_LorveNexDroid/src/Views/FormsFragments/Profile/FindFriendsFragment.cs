using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Forms.Views.Friends;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
    /// <summary>
    /// Find friends fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class FindFriendsFragment : FormsFragmentBase<FindFriendsPage, FindFriendViewModel>
    {
    }
}
