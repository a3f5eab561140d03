using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Forms.Views.Profile;

namespace LorveNex.Droid.Views.FormsFragments.Profile
{
	/// <summary>
	/// The earned badges pop-up. It opens over whatever screen is showing, so it is an
	/// activity, as the challenge pop-up is.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class BadgeEarnedActivity : FormsActivityBase<BadgeEarnedPage, BadgeEarnedViewModel>
	{
	}
}
