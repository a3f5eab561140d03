using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Forms.Views.Feed.Discussion;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Feed.Discussion
{
    /// <summary>
    /// Fist bump user list fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class UserListofFistBumpFragment : FormsFragmentBase<UserListofFistBumpPage, UserListofFistBumpViewModel>
    {

    }
}
