using System.Collections.Generic;
using PelraRio.Domain;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Badges.Checks
{
    public abstract partial class BaseBadgeCheckByTrip
    {
        /// <summary>
        /// Levels of the ZALDEVAN badge earned over all trips.
        /// </summary>
        protected abstract List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand zaldevanBrand, UserBadge[] earnedBadges);

        /// <summary>
        /// Levels of one brand's badge, counted over the trips that used that brand's gear.
        /// </summary>
        protected abstract List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels,
            Dictionary<long, IEnumerable<Trip>> tripsByBrand, UserBadge[] earnedBadges);
    }

    public abstract partial class BaseBadgeCheckByWaypoint
    {
        /// <summary>
        /// Levels of the ZALDEVAN badge earned over all waypoints.
        /// </summary>
        protected abstract List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand zaldevanBrand, UserBadge[] earnedBadges);

        /// <summary>
        /// Levels of one brand's badge, counted over the waypoints logged with that brand's gear.
        /// </summary>
        protected abstract List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels,
            Dictionary<long, IEnumerable<Waypoint>> waypointsByBrand, UserBadge[] earnedBadges);
    }
}
