using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using LorveNex.Droid.Service;
using LorveNex.Droid.Views;
using PelraRio.Common.AppStart;

namespace LorveNex.Example
{
    /// <summary>
    /// Android's part for links: a link the user follows reaches DeepLinkingActivity as its intent's data where the activity's
    /// intent filter takes it (else the browser opens it); a push
    /// message reaches the app's messaging service, and a tap on the notification it posts starts the activity its
    /// pending intent names (NotificationActivity) with that intent.
    /// </summary>
    public sealed partial class AppHost
    {
        /// <summary>
        /// Follows a link as Android delivers it: to DeepLinkingActivity where its intent filter takes the link's scheme and host
        /// (a host "*.name" takes the subdomains of name), else to the browser, outside the app.
        /// </summary>
        public async Task<string> Link(string url)
        {
            var link = new System.Uri(url ?? throw new ArgumentException("say which link"));
            if (!typeof(DeepLinkingActivity).GetCustomAttributes<IntentFilterAttribute>().Any(filter => Takes(filter, link)))
                return $"the browser opens {url}: no activity of the app takes it\n";
            await Open(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)), typeof(DeepLinkingActivity));
            return string.Empty;
        }

        static bool Takes(IntentFilterAttribute filter, System.Uri link)
            => filter.DataSchemes?.Contains(link.Scheme) == true
               && (filter.DataHosts == null || filter.DataHosts.Any(host => host.StartsWith("*.")
                   ? link.Host.EndsWith(host.Substring(1), StringComparison.OrdinalIgnoreCase)
                   : string.Equals(host, link.Host, StringComparison.OrdinalIgnoreCase)));

        /// <summary>A push message (its deep link, then "title | message") reaches the messaging service.</summary>
        public async Task<string> Push(string url, string text)
        {
            var words = (text ?? string.Empty).Split('|');
            new MyFirebaseMessagingService().OnMessageReceived(new RemoteMessage(new Dictionary<string, string>
            {
                ["deepLink"] = url, ["title"] = words[0].Trim(), ["message"] = words.ElementAtOrDefault(1)?.Trim() ?? string.Empty,
            }));
            await Settle(null);
            return Notification().Shown == null ? "no notification is shown\n" : "a notification is shown (\"notification\" taps it)\n";
        }

        /// <summary>
        /// The user taps the notification on show: Android starts the activity its content intent names with that intent
        /// (and takes an auto-cancel notification away).
        /// </summary>
        public Task TapNotification()
        {
            var (id, notification) = Notification();
            var intent = (Intent)Internal(notification?.ContentIntent ?? throw new InvalidOperationException("no notification opens anything"), "Intent");
            if (notification.Flags.HasFlag(NotificationFlags.AutoCancel))
                NotificationManager.FromContext(null).Cancel(id);
            return Open(intent, (Type)Internal(intent, "ComponentType"));
        }

        /// <summary>Android creates the activity with the intent and calls its OnCreate; the app's navigation follows.</summary>
        async Task Open(Intent intent, Type activityType)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = intent;
            var screens = _screenChanges;
            Create(activity);
            // The activity hands the link to the app's start and finishes; the link is followed once the main screen takes it.
            var followed = Task.Run(async () =>
            {
                for (var end = DateTime.UtcNow + Timeout; App.PendingUrlNavigation != null && DateTime.UtcNow < end;)
                    await Task.Delay(50);
            });
            await Settle(followed, Asking, screens);
        }

        /// <summary>Android creates the activity it starts: its OnCreate runs.</summary>
        static void Create(Activity activity)
            => typeof(Activity).GetMethod("OnCreate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(activity, new object[] { (Bundle)null });

        /// <summary>The notification on show that the app posted last, with its id (the Android stand-in keeps the posted ones by id).</summary>
        static (int Id, Notification Shown) Notification()
        {
            var posted = (IDictionary<int, Notification>)typeof(NotificationManager).GetField("posted", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(NotificationManager.FromContext(null));
            return posted.Select(p => (p.Key, p.Value)).LastOrDefault();
        }

        static object Internal(object target, string name)
            => target.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
    }
}
