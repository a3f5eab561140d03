/*
 * Awards species-count badge levels, where level N is reached by the Nth distinct species caught.
 * The general path takes the repository's first catch of each species and looks up those catches'
 * waypoints to get a timestamp and trip. The brand path starts from the brand's waypoints, keeps
 * the fish-caught ones, joins them to their catches and picks the earliest waypoint per
 * sub-species. Both paths skip levels that IsAlreadyEarned reports, stop at the first level with
 * too few species, and return an empty list when a repository lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Repository;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class NumberOfSpeciesCheck : BaseBadgeCheckByWaypoint
    {
        private readonly ICatchRepository _catchRepository;
        private readonly WaypointRepository _waypointRepository;

        public NumberOfSpeciesCheck(ICatchRepository catchRepository, WaypointRepository waypointRepository)
        {
            _catchRepository = catchRepository;
            _waypointRepository = waypointRepository;
        }

        public override BadgeType BadgeType => BadgeType.TotalSpeciesCaught;

        /// <summary>
        /// Positions follow the order in which GetFirstCatchOfEachSpecies returns catches, after
        /// catches with no found waypoint are dropped. Any exception is logged and yields an empty
        /// list, including a duplicate waypoint id hitting ToDictionary or a timestamp that the
        /// DateTimeOffset constructor rejects.
        /// </summary>
        protected override List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand manufacturer, UserBadge[] earnedBadges)
        {
            try
            {
                var results = new List<BadgeCheckResult>();

                // Get first catch of each species
                var firstCatchesResult = _catchRepository.GetFirstCatchOfEachSpecies();
                if (firstCatchesResult.Failure)
                {
                    LoggingService.LogServiceResult(firstCatchesResult, "Failed to fetch first catch for each species");
                    return results;
                }

                var firstCatches = firstCatchesResult.Payload;
                // With no first catches there is nothing to award, and returning here also skips
                // the waypoint query.
                if (!firstCatches.Any())
                {
                    return results;
                }

                // Get the waypoints for the first catches
                var waypointResult = _waypointRepository.GetWaypoints(firstCatches.Select(c => c.WaypointId));
                if (waypointResult.Failure)
                {
                    LoggingService.LogServiceResult(waypointResult, "Failed to fetch waypoints for catches");
                    return results;
                }

                // Keep only catches whose waypoint was found
                var waypointsById = waypointResult.Payload.ToDictionary(w => w.Id, w => w);
                // Dropping catches whose waypoint was not returned moves later catches up one
                // position, and it ensures the waypointsById lookup below cannot miss.
                firstCatches = firstCatches.Where(c => waypointsById.ContainsKey(c.WaypointId)).ToArray();

                // For each achievement level, find the catch and waypoint at that position
                foreach (var level in levels)
                {
                    if (IsAlreadyEarned(level, this.BadgeType, manufacturer, earnedBadges))
                    {
                        continue;
                    }

                    // Skip(level - 1) picks the level-th catch counting from one. For level 10 it
                    // skips nine catches and takes the tenth, or gives null when fewer than ten
                    // remain.
                    var catchAtPosition = firstCatches.Skip(level - 1).FirstOrDefault();
                    if (catchAtPosition == null)
                    {
                        // Break rather than continue: once one level has no catch, every later
                        // level in the list goes unchecked, whatever its value.
                        break;
                    }

                    var waypoint = waypointsById[catchAtPosition.WaypointId];
                    // The waypoint's Timestamp is given a zero offset, so the badge time is
                    // recorded as UTC.
                    results.Add(new BadgeCheckResult(true, manufacturer, new DateTimeOffset(waypoint.Timestamp, TimeSpan.FromSeconds(0)), waypoint.TripId, level));
                }

                return results;
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Failed checking CheckForAnglrBadge");
                return new List<BadgeCheckResult>();
            }
        }

        /// <summary>
        /// Brand levels count distinct sub-species among the brand's fish-caught waypoints.
        /// Waypoints whose catch is missing or has no SubSpeciesId are not counted. This method has
        /// no try/catch, so exceptions reach the caller.
        /// </summary>
        protected override List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels, Dictionary<long, IEnumerable<Waypoint>> waypointsByBrand, UserBadge[] earnedBadges)
        {
            var results = new List<BadgeCheckResult>();

            // A brand with no entry in the dictionary has no waypoints, so no levels are awarded.
            if (!waypointsByBrand.TryGetValue(brand.Id, out var waypoints))
                return results;

            // Filter for catch waypoints
            var catchWaypoints = waypoints.Where(w => w.WaypointType == WaypointType.FishCaught).ToList();
            if (!catchWaypoints.Any())
                return results;

            // Get the catches for these waypoints
            var catchesResult = _catchRepository.GetCatchesByWaypointIds(catchWaypoints.Select(w => w.Id.Value));
            if (catchesResult.Failure)
            {
                LoggingService.LogServiceResult(catchesResult, "Failed to get catches");
                return results;
            }

            // Create a dictionary of waypoint IDs to catches
            var catchesByWaypointId = catchesResult.Payload.ToDictionary(c => c.WaypointId, c => c);

            // Collect first catch of each species
            var firstCatchesOfEachSpecies = catchWaypoints
                .Where(w => catchesByWaypointId.ContainsKey(w.Id.Value) && catchesByWaypointId[w.Id.Value].SubSpeciesId.HasValue)
                .GroupBy(w => catchesByWaypointId[w.Id.Value].SubSpeciesId.Value)
                .Select(g => g.OrderBy(w => w.Timestamp).First())
                .ToList();

            // For each brand level, find the species catch at that position
            foreach (var level in levels)
            {
                if (IsAlreadyEarned(level, this.BadgeType, brand, earnedBadges))
                {
                    continue;
                }

                // Level N takes the Nth species entry; a missing entry ends the loop in the same
                // way as the general path.
                var waypoint = firstCatchesOfEachSpecies.Skip(level - 1).FirstOrDefault();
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
