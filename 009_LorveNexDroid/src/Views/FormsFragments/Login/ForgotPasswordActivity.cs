/*
 * Shows one forgot-password page in two ways: as a standalone activity with
 * ForgotPasswordViewModel, and as a fragment inside MainViewModel's activity with
 * ForgotPasswordLoggedInViewModel.
 */
using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Forms.Views.Profile;
using PelraRio.Common.ViewModels;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Login
{
	/// <summary>
	/// SingleTask keeps at most one instance in its task, and listing UiMode in
	/// ConfigurationChanges lets the activity handle UI mode changes itself instead of being
	/// recreated.
	/// </summary>
	[Activity(Label = "ForgotPasswordActivity", Theme = "@style/LorveNexTheme",
	 ConfigurationChanges = ConfigChanges.UiMode,
	 ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
	public class ForgotPasswordActivity : FormsActivityBase<ForgotPasswordPage, ForgotPasswordViewModel>
	{
	}
    
    /// <summary>
    /// The fragment reuses the same page but binds the logged-in view model and is added to the
    /// back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
                int.MinValue,
                int.MinValue,
                int.MinValue,
                int.MinValue,
                int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false)]    
    public class ForgotPasswordFragment : FormsFragmentBase<ForgotPasswordPage, ForgotPasswordLoggedInViewModel>
    {
    }
}
