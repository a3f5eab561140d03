using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates the app can't verify the user has a Bullseye even though
    /// the app has requested it to update
    /// </summary>
    public class CantVerifyBullseyeMessage : MvxMessage
    {
        /// <summary>
        /// Carries no data; receiving the message is the whole signal.
        /// </summary>
        public CantVerifyBullseyeMessage(object sender)
            : base(sender)
        {
        }

    }
}
