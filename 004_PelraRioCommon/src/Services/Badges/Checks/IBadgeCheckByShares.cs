using System.Collections.Generic;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Domain;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Badges.Checks
{
    /// <summary>
    /// A badge check that counts from the user's share statistics.
    /// </summary>
    public interface IBadgeCheckByShares : IBadgeCheck
    {
        List<BadgeCheckResult> CheckForBadges(List<int> levels, List<Brand> badgeBrands, Brand zaldevanBrand,
            ShareStatisticsModel shareStats, UserBadge[] earnedBadges);
    }
}
