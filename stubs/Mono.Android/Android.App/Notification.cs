// Stand-in for Android.App.Notification (Mono.Android): a notification as built by the code. It keeps
// what it was built with (extras, icon, flags, intent, channel); no notification is posted here.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Notification", DoNotGenerateAcw = true)]
    public class Notification : Java.Lang.Object
    {
        public Bundle Extras { get; set; } = new Bundle ();

        public int Icon { get; set; }

        public NotificationFlags Flags { get; set; }

        public PendingIntent ContentIntent { get; set; }

        public Android.Net.Uri Sound { get; set; }

        public string ChannelId { get; set; }

        public int BadgeIconType { get; set; }
    }

    [Flags]
    public enum NotificationFlags
    {
        OngoingEvent = 2,
        AutoCancel = 16,
    }
}
