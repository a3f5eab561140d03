/*
 * Share badge check for shared gear that relies entirely on the base class threshold logic.
 */
using JalvoTro.Shared.Badges;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class GearSharesCheck : BaseSharesBadgeCheck
    {
        public override BadgeType BadgeType => BadgeType.TotalSharedGear;
    }
}
