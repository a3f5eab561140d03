/*
 * Share badge check for shared catches that relies entirely on the base class threshold logic.
 */
using JalvoTro.Shared.Badges;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class CatchSharesCheck : BaseSharesBadgeCheck
    {
        public override BadgeType BadgeType => BadgeType.TotalSharedCatches;
    }
}
