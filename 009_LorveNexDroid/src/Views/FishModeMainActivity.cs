using Android.App;
using Android.Content.PM;
using Android.OS;
using PelraRio.Common.ViewModels;

namespace LorveNex.Droid.Views
{
    /// <summary>
    /// The main screen's activity: it hosts the MainViewModel's fragments in its containers and
    /// makes sure the notification channel the app posts to exists. It is one (SingleTask): a later start
    /// brings it to the front, finishing the screens above it, and the requested fragment shows in it.
    /// </summary>
    [Activity(Theme = "@style/LorveNexTheme", LaunchMode = LaunchMode.SingleTask)]
    public class FishModeMainActivity : ActivityBase<MainViewModel>
    {
        public const string AppNotificationCategory = "app_notifications";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main);

            // Channels exist from Android 8 on; creating one that exists changes nothing.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel(AppNotificationCategory, "Notifications", NotificationImportance.Default);
                ((NotificationManager)GetSystemService(NotificationService)).CreateNotificationChannel(channel);
            }
        }
    }
}
