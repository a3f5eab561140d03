using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Forms.Views.Trip;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.StartTrip
{
    /// <summary>
    /// Select body of water fragment.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.home_fragment_content,
        false,
        PopBackStack = MvxPopBackStack.PopThis,
        AddToBackStack = true)]
    public class SelectBodyOfWaterFragment : FormsFragmentBase<BodyOfWaterSelectionPage, SelectBodyOfWaterViewModel>
    {}
}
