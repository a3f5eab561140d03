/*
 * Gives BaseTripModeBadgeCheck a null mode filter under the TotalTrips badge type. All other
 * behavior, including use of the TripDataService, is inherited.
 */
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfTripsCheck : BaseTripModeBadgeCheck
    {
        protected override TripMode? ModeFilter => null;

        public override BadgeType BadgeType => BadgeType.TotalTrips;

        public NumberOfTripsCheck(TripDataService tripDataService) : base(tripDataService) { }
    }
}
