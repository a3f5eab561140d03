// Stand-in for AndroidX.Core.App.NotificationManagerCompat (AndroidX Core): the app's notification
// settings. There is no notification shade here for anyone to see them: notifications are not enabled.
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.App
{
    [Register ("androidx/core/app/NotificationManagerCompat", DoNotGenerateAcw = true)]
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        static readonly NotificationManagerCompat instance = new NotificationManagerCompat ();

        NotificationManagerCompat ()
        {
        }

        public static NotificationManagerCompat From (Context context) => instance;

        public bool AreNotificationsEnabled () => false;
    }
}
