/*
 * Presents the user's activity feed as a fragment in MainViewModel's frame_container, pairing
 * ActivitiesPage with ActivitiesViewModel.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile.Feed;
using PelraRio.Forms.Views.Profile;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
	/// <summary>
	/// Adds the fragment to the back stack and leaves animations and transition style unset with
	/// int.MinValue.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
		int.MinValue, int.MinValue,
		int.MinValue,
		int.MinValue,
		int.MinValue, null,
        false, null, "", MvvmCross.Platforms.Android.Presenters.Attributes.MvxPopBackStack.LastFragment, false)]
    public class ActivitiesFragment : FormsFragmentBase<ActivitiesPage, ActivitiesViewModel>
    {
	}
}
