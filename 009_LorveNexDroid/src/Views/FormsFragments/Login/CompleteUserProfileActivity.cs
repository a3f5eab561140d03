using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels;
using PelraRio.Forms.Views.Profile;

namespace LorveNex.Droid.Views.FormsFragments.Login
{
	/// <summary>
	/// Profile setup after sign-up, before the main screen: the profile page shown with
	/// CompleteUserProfileViewModel in an activity of its own, as the login screens are.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class CompleteUserProfileActivity : FormsActivityBase<EditUserProfilePage, CompleteUserProfileViewModel>
	{
	}
}
