using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Forms.Views.FishMode;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.FishMode
{
    /// <summary>
    /// Shown over the fish map in MainViewModel's frame_container and added to the back stack;
    /// the base class binds the page to its view model.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
        int.MinValue, int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false)]
    public class FishModeTutorialFragment : FormsFragmentBase<FishModeTutorialPage, FishModeTutorialViewModel>
    {
    }
}
