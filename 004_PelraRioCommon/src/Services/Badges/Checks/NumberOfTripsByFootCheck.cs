/*
 * Pairs the OnFoot trip mode filter with the TotalTripsOnFoot badge type. All other behavior,
 * including use of the TripDataService, is inherited from BaseTripModeBadgeCheck.
 */
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfTripsByFootCheck : BaseTripModeBadgeCheck
    {
        protected override TripMode? ModeFilter => TripMode.OnFoot;

        public override BadgeType BadgeType => BadgeType.TotalTripsOnFoot;

        public NumberOfTripsByFootCheck(TripDataService tripDataService) : base(tripDataService) { }
    }
}
