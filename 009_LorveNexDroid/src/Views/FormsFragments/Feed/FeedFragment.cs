using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Forms.Views.Feed;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Feed
{
    /// <summary>
    /// Feed fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class FeedFragment : FormsFragmentBase<FeedPage, FeedViewModel>
    {

    }
}
