/*
 * Tracks whether the notification icon should show: a heartbeat reporting notifications turns it
 * on, and only opening the notifications view turns it off.
 */
using JalvoTro.Web.Api.Models.Heartbeat;

namespace PelraRio.Common.Services.Sync
{
    public class NotificationState
    {
        public bool ShowNotificationIcon { get; private set; } = false;

        public void NotificationsViewShown()
        {
            ShowNotificationIcon = false;
        }

        /// <summary>
        /// A null heartbeat, or one without notifications, leaves the flag unchanged.
        /// </summary>
        internal void SetNewestHeartbeat(HeartbeatResponseModel newestHeartbeat)
        {
            if (newestHeartbeat is null)
                return;

            if(newestHeartbeat.HasNotifications)
            {
                ShowNotificationIcon = true;
            }
        }
    }
}
