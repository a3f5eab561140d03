/*
 * A concrete progress fragment for a friend's challenge. It reuses all the layout, adapter and
 * bindings of ChallengeProgressFragment.
 */
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Forms.Common.Converters;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using LorveNex.Droid.UI.Challenges;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Xamarin.Forms.Platform.Android;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// Shown in the main view model's home content container. The third argument adds it to the
    /// back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class FriendChallengeProgressFragment : ChallengeProgressFragment<FriendChallengeProgressViewModel>
    {
    }
}
