// Stand-in for Android.App's NotificationManager, NotificationChannel and PendingIntent (Mono.Android).
// No notification is posted on a device here: the manager keeps the notifications the code posts
// (by id) and the channels it creates; a pending intent keeps its intent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/NotificationManager", DoNotGenerateAcw = true)]
    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager instance = new NotificationManager ();
        readonly Dictionary<int, Notification> posted = new Dictionary<int, Notification> ();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel> ();

        NotificationManager ()
        {
        }

        /// <summary>
        /// Ignores the context and always gives one shared instance; on Android the manager comes
        /// from the context's system services.
        /// </summary>
        public static NotificationManager FromContext (Context context) => instance;

        public void Notify (int id, Notification notification) => posted[id] = notification;

        public void Cancel (int id) => posted.Remove (id);

        /// <summary>
        /// An existing id is replaced whole; Android keeps that channel and updates only some
        /// settings, such as its name.
        /// </summary>
        public void CreateNotificationChannel (NotificationChannel channel) => channels[channel.Id] = channel;
    }

    [Register ("android/app/NotificationChannel", DoNotGenerateAcw = true)]
    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel (string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        internal string Id { get; }

        internal string Name { get; }

        internal NotificationImportance Importance { get; }
    }

    public enum NotificationImportance
    {
        Default = 3,
    }

    [Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent (Intent intent, int requestCode, PendingIntentFlags flags)
        {
            Intent = intent;
            RequestCode = requestCode;
            Flags = flags;
        }

        internal Intent Intent { get; }

        internal int RequestCode { get; }

        internal PendingIntentFlags Flags { get; }

        public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent, requestCode, flags);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
    }
}
