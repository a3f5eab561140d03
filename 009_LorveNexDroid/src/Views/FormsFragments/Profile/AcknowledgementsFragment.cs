using PelraRio.Common.ViewModels;
using PelraRio.Forms.Views.Profile;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
	/// <summary>
	/// Hosted in MainViewModel's frame_container and added to the back stack, as the other
	/// settings screens; the base class binds the page to its view model.
	/// </summary>
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
        int.MinValue, int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false)]
	public class AcknowledgementsFragment : FormsFragmentBase<AcknowledgementsPage, AcknowledgementsViewModel>
	{
	}
}
