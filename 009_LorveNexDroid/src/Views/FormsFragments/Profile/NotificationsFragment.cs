using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Forms.Views.Profile;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
    /// <summary>
    /// Notifications fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class NotificationsFragment : FormsFragmentBase<NotificationsPage, NotificationsViewModel>
    {
    }
}
