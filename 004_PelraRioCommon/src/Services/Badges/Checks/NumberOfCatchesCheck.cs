/*
 * Awards total-catch badges. Level N is reached once the user has at least N catch waypoints, and
 * the Nth catch supplies the earn time and trip. For zaldevanBrand the catches are fetched from
 * WaypointDataService and sorted by Timestamp. For other brands they come from the waypoint
 * dictionary passed to the base CheckForBadges and are filtered down to catches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;
using PelraRio.Common.Services.Data;
using PelraRio.Domain;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfCatchesCheck : BaseBadgeCheckByWaypoint
    {
        public override BadgeType BadgeType => BadgeType.TotalCatches;
        private readonly WaypointDataService _waypointDataService;

        public NumberOfCatchesCheck(WaypointDataService waypointDataService)
        {
            _waypointDataService = waypointDataService;
        }

        protected override List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand zaldevanBrand,
            UserBadge[] earnedBadges)
        {
            // Any exception while fetching or ranking is logged and turned into an empty list, so
            // the caller receives no results instead of an exception.
            try
            {
                ServiceResult<Waypoint[]> wpResult;
                using (new LoggingStopwatch("CatchCheck GetWaypointsByType"))
                {
                    wpResult = _waypointDataService.GetWaypointsShallow(WaypointType.Catch);
                }
                // A failed fetch is logged and awards nothing for zaldevanBrand.
                if (wpResult.Failure)
                {
                    LoggingService.LogException(new System.ApplicationException(wpResult.FailureMessage), "Failed checking NumberOfCatchesCheck");
                    return new List<BadgeCheckResult>();
                }
                var catchWaypoints = wpResult.Payload;
                var results = new List<BadgeCheckResult>();

                // Ordering by Timestamp ranks catches oldest first. For example, with 12 catches
                // and levels 1, 10 and 50, level 1 takes the earliest catch, level 10 the tenth,
                // and level 50 finds nothing, which ends the loop.
                var orderedWaypoints = catchWaypoints.OrderBy(c => c.Timestamp).ToList();
                foreach (var level in levels)
                {
                    if (IsAlreadyEarned(level, BadgeType, zaldevanBrand, earnedBadges))
                    {
                        continue;
                    }

                    var currentWp = orderedWaypoints.Skip(level - 1).Take(1)
                        .FirstOrDefault(); // subtract 1 because list IDs are 0 based
                    if (currentWp == null)
                    {
                        break;
                    }

                    // The waypoint's TripId becomes EarnedTripId, so the badge links to the trip
                    // in which the qualifying catch was logged.
                    results.Add(new BadgeCheckResult(true, zaldevanBrand, currentWp.Timestamp, currentWp.TripId, level));
                }

                return results;
            }
            catch(Exception e)
            {
                LoggingService.LogException(e, "Failed checking NumberOfCatchesCheck");
                return new List<BadgeCheckResult>();
            }
        }

        protected override List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels,
            Dictionary<long, IEnumerable<Waypoint>> waypointsByBrand, UserBadge[] earnedBadges)
        {
            // A brand missing from the dictionary yields no results.
            if (!waypointsByBrand.TryGetValue(brand.Id, out var allWaypoints))
                return new List<BadgeCheckResult>();

            // Each brand's entry can hold any waypoint type, so only Catch waypoints count towards
            // this badge.
            var catchWaypoints = allWaypoints
                .Where(w => w.WaypointType == WaypointType.Catch).ToList();

            var results = new List<BadgeCheckResult>();
            foreach (var level in levels)
            {
                if( IsAlreadyEarned(level, BadgeType, brand, earnedBadges))
                {
                    continue;
                }

                // These catches are not reordered by Timestamp, so level N uses the Nth catch in
                // the order the dictionary supplies them.
                var currentWp = catchWaypoints.Skip(level - 1).Take(1)
                    .FirstOrDefault(); // subtract 1 because list IDs are 0 based
                if (currentWp == null)
                {
                    break;
                }

                results.Add(new BadgeCheckResult(true, brand, currentWp.Timestamp, currentWp.TripId, level));
            }
            return results;
        }
    }
}
