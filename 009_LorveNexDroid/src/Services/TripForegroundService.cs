using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using LorveNex.Droid.Views;
using MvvmCross;
using PelraRio.Common.Services.Trips;

namespace LorveNex.Droid.Services
{
    /// <summary>
    /// Keeps the app in the foreground, with its notification, while a trip runs, so the trip
    /// keeps recording with the screen off.
    /// </summary>
    [Service]
    public class TripForegroundService : Android.App.Service
    {
        const int NotificationId = 1;

        /// <summary>
        /// Starts the service while a trip runs and stops it otherwise; safe to call on every
        /// change.
        /// </summary>
        public static void Run(Context context)
        {
            var intent = new Intent(context, typeof(TripForegroundService));
            if (Mvx.IoCProvider.Resolve<TripService>().TripRunning)
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    context.StartForegroundService(intent);
                else
                    context.StartService(intent);
            }
            else
            {
                context.StopService(intent);
            }
        }

        public override IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var notification = new NotificationCompat.Builder(this, FishModeMainActivity.AppNotificationCategory)
                .SetContentTitle("Trip in progress")
                .SetSmallIcon(Resource.Drawable.LaunchBookRegular)
                .SetOngoing(true)
                .Build();

            StartForeground(NotificationId, notification);
            return StartCommandResult.Sticky;
        }
    }
}
