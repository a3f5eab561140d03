using System.Collections.Generic;
using PelraRio.Domain;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Badges.Checks
{
    /// <summary>
    /// A badge check that counts trips grouped by brand id.
    /// </summary>
    public interface IBadgeCheckByTrip : IBadgeCheck
    {
        List<BadgeCheckResult> CheckForBadges(List<int> levels, List<Brand> badgeBrands, Brand zaldevanBrand,
            Dictionary<long, IEnumerable<Trip>> tripsByBrand, UserBadge[] earnedBadges);
    }
}
