using Android.App;
using Android.Content.PM;
using PelraRio.Common.ViewModels;
using MvvmCross.Platforms.Android.Views;

namespace LorveNex.Droid.Views
{
    /// <summary>
    /// The launcher activity: it shows AppStartViewModel, the app start's first screen, whose
    /// ViewAppeared goes on to the login or the main screen. It has only the splash theme as its
    /// look; NoHistory keeps it off the back stack.
    /// </summary>
    [Activity(Theme = "@style/LorveNexTheme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : MvxActivity<AppStartViewModel>
    {
    }
}
