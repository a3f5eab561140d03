using System.Collections.Generic;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to All Badges View
    /// </summary>
    public partial class AllBadgesBundle
    {
        /// <summary>
        /// <see cref="ZaldevanAuth.UserClaims.UserId"/>
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// UserBadges is declared in another part of this partial class; the sequence is stored as
        /// given, without copying.
        /// </summary>
        public AllBadgesBundle(string userId, IEnumerable<UserBadge> badges)
        {
            UserBadges = badges;
            UserId = userId;
        }
    }
}
