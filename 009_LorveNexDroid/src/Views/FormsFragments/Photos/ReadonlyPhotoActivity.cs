using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Forms.Views.Photos;

namespace LorveNex.Droid.Views.FormsFragments.Photos
{
	/// <summary>
	/// A photo full screen, opened from the gear details.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class ReadonlyPhotoActivity : FormsActivityBase<ReadonlyPhotoPage, ReadonlyPhotoViewModel>
	{
	}
}
