/*
 * Pairs the Paddle trip mode filter with the TotalTripsByPaddle badge type. All other behavior,
 * including use of the TripDataService, is inherited from BaseTripModeBadgeCheck.
 */
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfTripsByPaddleCheck : BaseTripModeBadgeCheck
    {
        protected override TripMode? ModeFilter => TripMode.Paddle;

        public override BadgeType BadgeType => BadgeType.TotalTripsByPaddle;

        public NumberOfTripsByPaddleCheck(TripDataService tripDataService) : base(tripDataService) { }
    }
}
