using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Forms.Views.FishMode;

namespace LorveNex.Droid.Views.FormsFragments.FishMode
{
	/// <summary>
	/// The tracker firmware update, opened from the device details activity.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class UpdateTrackerActivity : FormsActivityBase<UpdateTrackerPage, UpdateTrackerViewModel>
	{
	}
}
