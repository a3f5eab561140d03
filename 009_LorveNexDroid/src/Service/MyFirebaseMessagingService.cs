/*
 * Turns Firebase Cloud Messaging pushes and token refreshes into app actions. Each incoming
 * message's data payload becomes a local notification, and tapping it opens NotificationActivity
 * with the payload's deep link as the intent data. Each receipt is logged. A new token is passed
 * to the logging service and, when an ApiService can be resolved from the MvvmCross container, is
 * also sent to the server. Both paths catch and log exceptions.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using PelraRio;
using PelraRio.Common.Services.Api;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using AndroidX.Core.App;
using Android.Media;
using Android.Net;
using Android.OS;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services;
using Firebase.Messaging;
using LorveNex.Droid.Views;
using Nito.AsyncEx;

namespace LorveNex.Droid.Service
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            SendNotification(message.Data);
        }

        void SendNotification(IDictionary<string, string> data)
        {
            try
            {
                // All three keys must be present. A missing key throws KeyNotFoundException, which
                // the catch below logs, and no notification is shown.
                string message = data["message"];
                string deepLinkUri = data["deepLink"];
                string title = data["title"];

                var intent = new Intent(this, typeof(NotificationActivity));
                intent.SetData(Android.Net.Uri.Parse(deepLinkUri));
                
                // ClearTop means that if NotificationActivity is already in the task, the
                // activities above it are closed instead of a second copy being stacked.
                intent.AddFlags(ActivityFlags.ClearTop);

                const PendingIntentFlags flags = PendingIntentFlags.Immutable;

                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, flags);

                var parameters = new Dictionary<string, string>
                {
                    {"deepLink", deepLinkUri}
                };

                // The receipt is logged before the notification is built, so it is recorded even
                // if building or posting fails.
                LoggingService.LogEvent("ReceivedNotification", null, parameters, false);
                
                var notificationBuilder = new NotificationCompat.Builder(this, FishModeMainActivity.AppNotificationCategory)
                    .SetContentTitle(title)
                    .SetSmallIcon(Resource.Drawable.LaunchBookRegular)
                    .SetContentText(message)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetBadgeIconType(NotificationCompat.BadgeIconNone)
                    .SetSound(null); //disable sound

                var notificationManager = NotificationManager.FromContext(this);
                // Id 0 is passed for every message, so a new push replaces the notification
                // already shown instead of adding another one.
                notificationManager.Notify(0, notificationBuilder.Build());
            }
            catch (Exception e)
            {
                var parameters = new Dictionary<string, string>
                {
                    {"data", data.ToString()}
                };
                
                LoggingService.LogException(e, "Failed to create notification", parameters);
            }
        }

        public override void OnNewToken(string token)
        {
            SendRegistrationToServer(token);
        }

        void SendRegistrationToServer(string token)
        {
            try
            {
                LoggingService.UpdateNotificationToken(token);

                // If no ApiService is registered, the token only reaches the logging service.
                if (Mvx.IoCProvider.TryResolve(out ApiService api))
                {
                    // The registration task is not awaited, so only exceptions thrown
                    // synchronously by the call reach the catch below.
                    api.RegisterNotificationToken(token).Ignore();
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "error registering new FirebaseId with azure hub");
            }
        }
    }
}
