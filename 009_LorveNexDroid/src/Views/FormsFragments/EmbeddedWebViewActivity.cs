using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels;
using PelraRio.Forms.Views;

namespace LorveNex.Droid.Views.FormsFragments
{
	/// <summary>
	/// A web page inside the app. It opens from the login screen as well as from the main
	/// screen, so it is an activity of its own.
	/// </summary>
	[Activity(Theme = "@style/LorveNexTheme", ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait)]
	public class EmbeddedWebViewActivity : FormsActivityBase<EmbeddedWebViewPage, EmbeddedWebViewViewModel>
	{
	}
}
