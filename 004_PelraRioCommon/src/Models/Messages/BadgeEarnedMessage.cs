/*
 * An MvvmCross messenger message that carries newly earned user badges, each keyed to its themed
 * experience data, on behalf of a sender.
 */
using MvvmCross.Plugin.Messenger;
using PelraRio.Common.Models.Domain.ThemedExperiences;

namespace PelraRio.Common.Models.Messages
{
    public partial class BadgeEarnedMessage : MvxMessage
    {
        public BadgeEarnedMessage(
            object sender,
            System.Collections.Generic.Dictionary<PelraRio.Domain.UserBadge, ThemedExperienceData> badges) : base(sender)
        {
            // The dictionary is stored exactly as passed in, without a null check or a copy.
            Badges = badges;
        }
        
    }
}
