using System.Collections.Generic;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    public partial class BadgeEarnedBundle
    {
        /// <summary>
        /// Each badge to show, with the theme of its brand.
        /// </summary>
        public Dictionary<UserBadge, ThemedExperienceData> Badges { get; private set; }
    }
}
