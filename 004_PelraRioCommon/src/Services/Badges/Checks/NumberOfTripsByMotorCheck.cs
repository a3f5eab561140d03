/*
 * Pairs the Motor trip mode filter with the TotalTripsByMotor badge type. All other behavior,
 * including use of the TripDataService, is inherited from BaseTripModeBadgeCheck.
 */
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfTripsByMotorCheck : BaseTripModeBadgeCheck
    {
        protected override TripMode? ModeFilter => TripMode.Motor;

        public override BadgeType BadgeType => BadgeType.TotalTripsByMotor;

        public NumberOfTripsByMotorCheck(TripDataService tripDataService) : base(tripDataService) { }
    }
}
