/*
 * Receives view intents for the declared schemes and hosts and makes sure MvvmCross is set up. It
 * stores the link's data string in App.PendingUrlNavigation, navigates to AppStartViewModel, and
 * then finishes itself. OnCreate handles a fresh launch and OnNewIntent handles a link reaching
 * the existing single-task instance; both run the same steps.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using PelraRio.Common.AppStart;
using PelraRio.Common.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace LorveNex.Droid.Views
{
    [Activity(Theme = "@style/LorveNexTheme.Splash", MainLauncher = false, Exported = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataSchemes = new[] { "http", "https", "com.zaldevan" }, DataHosts = new[] { "*.links-app.example", "links-site.example" }, AutoVerify = true)]
    public class DeepLinkingActivity : MvxActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Setup is forced before base.OnCreate because a link can start this activity first,
            // and the IoC lookup in HandleUrl needs the container ready.
            var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
            setup.EnsureInitialized();

            base.OnCreate(bundle);

            HandleUrl(Intent?.DataString);

            // Finishing at once, together with NoHistory, leaves nothing of this activity on the
            // back stack.
            Finish();
        }

        // With SingleTask, a link arriving while this instance still exists is delivered here
        // instead of creating a new instance.
        protected override void OnNewIntent(Intent intent)
        {
            var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
            setup.EnsureInitialized();

            base.OnNewIntent(intent);

            HandleUrl(intent?.DataString);

            Finish();
        }

        private void HandleUrl(string url)
        {
            static void wf(string x) => Android.Util.Log.Info("anglrlog", x);

            if (string.IsNullOrWhiteSpace(url)) // no URL for app? not sure when we would hit this
            {
                wf("url was null or empty or missing entirely");
                return;
            }

            // TryResolve returns false instead of throwing when no navigation service is
            // registered; the link is then logged and dropped.
            if (!Mvx.IoCProvider.TryResolve<IMvxNavigationService>(out var nav))
            {
                wf("couldn't resolve navigationService");
                return;
            }
            
            // The URL is stored before navigation starts, so it is already set when
            // AppStartViewModel is navigated to; Ignore lets the navigation task run unawaited.
            App.PendingUrlNavigation = url;
            nav.Navigate<AppStartViewModel>().Ignore();
        }
    }
}
