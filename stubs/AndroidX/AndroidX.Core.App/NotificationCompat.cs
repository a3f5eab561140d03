// Stand-in for AndroidX.Core.App.NotificationCompat (AndroidX Core): builds a notification. The built
// notification keeps what was set: title and text in its extras (under Android's extra names), the
// content intent, the small icon, the channel and the auto-cancel flag.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace AndroidX.Core.App
{
    [Register ("androidx/core/app/NotificationCompat", DoNotGenerateAcw = true)]
    public class NotificationCompat : Java.Lang.Object
    {
        public const int BadgeIconNone = 0;

        internal const string ExtraTitle = "android.title";
        internal const string ExtraText = "android.text";

        [Register ("androidx/core/app/NotificationCompat$Builder", DoNotGenerateAcw = true)]
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification ();

            public Builder (Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle (string title)
            {
                // The title is stored whole in this stub, whereas AndroidX cuts content title and
                // text to 5120 characters.
                notification.Extras.PutString (ExtraTitle, title);
                return this;
            }

            public Builder SetContentText (string text)
            {
                notification.Extras.PutString (ExtraText, text);
                return this;
            }

            public Builder SetSmallIcon (int icon)
            {
                notification.Icon = icon;
                return this;
            }

            public Builder SetAutoCancel (bool autoCancel)
            {
                notification.Flags = autoCancel ? notification.Flags | NotificationFlags.AutoCancel : notification.Flags & ~NotificationFlags.AutoCancel;
                return this;
            }

            public Builder SetContentIntent (PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Builder SetBadgeIconType (int icon)
            {
                notification.BadgeIconType = icon;
                return this;
            }

            public Builder SetSound (Android.Net.Uri sound)
            {
                notification.Sound = sound;
                return this;
            }

            public Builder SetOngoing (bool ongoing)
            {
                notification.Flags = ongoing ? notification.Flags | NotificationFlags.OngoingEvent : notification.Flags & ~NotificationFlags.OngoingEvent;
                return this;
            }

            /// <summary>
            /// Returns the one Notification this builder keeps filling, so a setter called after
            /// Build changes a notification already built. AndroidX creates a new one on each
            /// Build.
            /// </summary>
            public Notification Build () => notification;
        }
    }
}
