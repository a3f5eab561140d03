/*
 * Pairs BaseSharesBadgeCheck with the TotalSharedTrips badge type; all other behavior is inherited
 * unchanged.
 */
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Badges;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class TripSharesCheck : BaseSharesBadgeCheck
    {
        public override BadgeType BadgeType => BadgeType.TotalSharedTrips;
    }
}
