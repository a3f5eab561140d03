using PelraRio.Domain;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates a fish has been caught (via Media or a device)
    /// </summary>
    public class FishCaughtMessage : MvxMessage
    {
        public Catch Catch { get; }

        /// <summary>
        /// Sent the same way whether the catch came from media or from a device.
        /// </summary>
        public FishCaughtMessage(object sender, Catch theCatch) : base(sender)
        {
            this.Catch = theCatch;
        }
    }
}
