/*
 * Carries no payload beyond its sender, so receiving it is the whole signal.
 */
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class TournamentsSyncMessage : MvxMessage
    {
        public TournamentsSyncMessage(object sender) : base(sender)
        {
        }
    }
}
