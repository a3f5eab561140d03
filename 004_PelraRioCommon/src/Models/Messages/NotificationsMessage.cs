using JalvoTro.Web.Api.Models.Heartbeat;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates user has recived a notification message from the backend on page load/menu
    /// </summary>
    public class NotificationsMessage : MvxMessage
    {
        public HeartbeatResponseModel HeartbeatPulseInfo { get; }

        /// <summary>
        /// The whole heartbeat response is passed on for the notification screen to read.
        /// </summary>
        public NotificationsMessage(object sender, HeartbeatResponseModel heartbeatResponse): base(sender)
        {
            this.HeartbeatPulseInfo = heartbeatResponse;
        }
    }
}
