/*
 * Pairs the shared ChallengeDetailsFragment with the view model for the user's own challenge
 * details.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Forms.Common.Converters;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// Shown in the home content container and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class MyChallengeDetailsFragment : ChallengeDetailsFragment<MyChallengeDetailsViewModel>
    {
    }
}
