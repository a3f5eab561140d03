using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// My challenges fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class MyChallengesFragment : ChallengesFragment<MyChallengesViewModel>
    {
    }
}
