using System.Threading.Tasks;
using Android;
using Android.App;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using Plugin.CurrentActivity;
using PelraRio.Common.ServiceDefinition;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// Notification permission (asked for from Android 13 on) and the Firebase messaging token.
    /// </summary>
    public class NotificationServiceDroid : INotificationService
    {
        const int RequestCode = 7;

        /// <summary>
        /// The token last fetched, or null before the first fetch.
        /// </summary>
        public static string LastToken { get; private set; }

        public bool PermissionRequired => Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu;

        public Task<NotificationAuthorization> GetAuthorization()
            => Task.FromResult(NotificationManagerCompat.From(Application.Context).AreNotificationsEnabled()
                ? NotificationAuthorization.Authorized
                : NotificationAuthorization.Denied);

        /// <summary>
        /// Shows the system prompt when the permission is needed and answers whether
        /// notifications are allowed now.
        /// </summary>
        public async Task<bool> RequestPermission()
        {
            if (PermissionRequired && CrossCurrentActivity.Current.Activity is Activity activity)
                ActivityCompat.RequestPermissions(activity, new[] { Manifest.Permission.PostNotifications }, RequestCode);

            return await GetAuthorization() == NotificationAuthorization.Authorized;
        }

        public async Task<string> GetFcmToken()
        {
            var token = await FirebaseMessaging.Instance.GetToken();
            LastToken = token?.ToString();
            return LastToken;
        }
    }
}
