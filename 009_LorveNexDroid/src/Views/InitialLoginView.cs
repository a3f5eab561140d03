/*
 * A login activity for InitialLoginViewModel that inflates the initial login layout and ignores
 * the back key, so the user cannot leave this screen by pressing back.
 */
using PelraRio.Common.ViewModels;
using Android.App;
using Android.OS;
using Android.Content.PM;
using PelraRio.Common.Extensions;
using Android.Content;
using MvvmCross;

namespace LorveNex.Droid.Views
{
    /// <summary>
    /// ConfigurationChanges = UiMode keeps this activity alive instead of recreating it when the UI
    /// mode changes, e.g. from light to dark.
    /// </summary>
    [Activity(
        Theme = "@style/LorveNexInitialLoginTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTask,
        ConfigurationChanges = ConfigChanges.UiMode,
        MainLauncher = false)]
    public class InitialLoginView : ActivityBase<InitialLoginViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.initial_login);
        }
        
        public override void OnBackPressed()
        {
        }
    }
}
