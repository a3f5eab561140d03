/*
 * Signals a sync. Success stays null when the sender gives no outcome; otherwise it is true or
 * false.
 */
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class SyncMessage : MvxMessage
    {
        public bool? Success { get; }

        public SyncMessage(object sender, bool? success = null) : base(sender)
        {
            Success = success;
        }
    }
}
