using System.Collections.Generic;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the BadgeEarned View
    /// </summary>
    public partial class BadgeEarnedBundle
    {
        /// <summary>
        /// If true, this will cause the visual representation
        /// as showing "new!" prompt in it
        ///
        /// Otherwise, will just say the badge is unlocked.
        /// </summary>
        public bool NotifyAsNew { get; }

        /// <summary>
        /// The dictionary pairs each badge with its themed data; Badges is declared in another part
        /// of this partial class.
        /// </summary>
        public BadgeEarnedBundle(Dictionary<UserBadge, ThemedExperienceData> badges, bool notifyAsNew)
        {
            Badges = badges;
            NotifyAsNew = notifyAsNew;
        }
    }
}
