/*
 * Awards gear-usage badge levels, where level N is reached by the Nth waypoint in a list. The
 * general path reads waypoints with any gear from the repository and parses each timestamp from
 * its TimestampDto text. The brand path uses the brand's entry in the supplied waypoint dictionary
 * as it is. Both paths skip levels that IsAlreadyEarned reports and stop at the first level with
 * too few waypoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Repository;
using JalvoTro.Shared.Badges;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class TimesGearUsedCheck : BaseBadgeCheckByWaypoint
    {
        private readonly WaypointRepository _waypointRepository;

        public override BadgeType BadgeType => BadgeType.TotalGearUsed;

        public TimesGearUsedCheck(WaypointRepository waypointRepository)
        {
            _waypointRepository = waypointRepository;
        }

        protected override List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand manufacturer, UserBadge[] earnedBadges)
        {
            var results = new List<BadgeCheckResult>();

            var waypointsResult = _waypointRepository.GetWaypointsWithAnyGear();
            if (waypointsResult.Failure)
            {
                LoggingService.LogServiceResult(waypointsResult, "Failed to count waypoints with gear");
                return results;
            }

            var waypoints = waypointsResult.Payload;

            // For each achievement level, find the waypoint at that position
            foreach (var level in levels)
            {
                if (IsAlreadyEarned(level, this.BadgeType, manufacturer, earnedBadges))
                {
                    continue;
                }

                // Order comes from GetWaypointsWithAnyGear. Level 25 takes the 25th waypoint it
                // returned, and the loop stops when there are fewer.
                var waypoint = waypoints.Skip(level - 1).FirstOrDefault();
                if (waypoint == null)
                {
                    break;
                }

                // Parsing with the invariant culture reads the text the same way under any device
                // locale. A malformed value throws, and this method has no catch.
                results.Add(new BadgeCheckResult(true, manufacturer, DateTimeOffset.Parse(waypoint.TimestampDto, CultureInfo.InvariantCulture), waypoint.TripId, level));
            }

            return results;
        }

        protected override List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels, Dictionary<long, IEnumerable<Waypoint>> waypointsByBrand, UserBadge[] earnedBadges)
        {
            var results = new List<BadgeCheckResult>();

            // A brand missing from the dictionary has no waypoints to count, so no levels are
            // awarded.
            if (!waypointsByBrand.TryGetValue(brand.Id, out var waypoints))
                return results;

            // For each brand level, find the waypoint at that position
            foreach (var level in levels)
            {
                if (IsAlreadyEarned(level, this.BadgeType, brand, earnedBadges))
                {
                    continue;
                }

                // No waypoint-type filter applies here, so every waypoint listed for the brand
                // counts toward the position.
                var waypoint = waypoints.Skip(level - 1).FirstOrDefault();
                if (waypoint == null)
                {
                    break;
                }

                results.Add(new BadgeCheckResult(true, brand, waypoint.Timestamp, waypoint.TripId, level));
            }

            return results;
        }
    }
}
