using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Forms.Views.Photos;

namespace LorveNex.Droid.Views.FormsFragments.Photos
{
	/// <summary>
	/// A photo full screen, with its edit and delete options; opened from the gear,
	/// catch, waypoint and challenge screens, so it is an activity of its own.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class EditablePhotoActivity : FormsActivityBase<EditablePhotoPage, EditablePhotoViewModel>
	{
	}
}
