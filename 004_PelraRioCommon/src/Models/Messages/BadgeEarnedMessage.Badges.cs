using System.Collections.Generic;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Messages
{
    public partial class BadgeEarnedMessage
    {
        /// <summary>
        /// The badges just earned, each with the theme of its brand.
        /// </summary>
        public Dictionary<UserBadge, ThemedExperienceData> Badges { get; private set; }
    }
}
