/*
 * Base classes for badge checks that turn a list of level thresholds into awarded results: one set
 * for zaldevanBrand, then one set for each badge brand. Each CheckForBadges runs the zaldevanBrand
 * check first and then the per-brand check for every entry in badgeBrands, collecting the results
 * inside a logging stopwatch. All the level loops follow one pattern. They skip levels already
 * earned for that badge type and brand, and they stop at the first level the user's count cannot
 * reach, so levels must be in ascending order. Subclasses choose the badge type and the source
 * data: trips, waypoints or share statistics.
 */
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common.Services.Data;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using MvvmCross;

namespace PelraRio.Common.Services.Badges.Checks
{
    public class BaseBadgeCheck
    {
        /// <summary>
        /// A level counts as earned only when a badge matches on level, type and brand Id and has
        /// IsEarned set. An entry with IsEarned false does not stop a new result for that level.
        /// Brands are compared by Id, so separate Brand objects for the same brand still match.
        /// </summary>
        protected static bool IsAlreadyEarned(int level, BadgeType badgeType, Brand brand,
            UserBadge[] earnedBadges)
        {
            return earnedBadges.Any(ub => ub.Level == level && ub.Type == badgeType && ub.IsEarned && ub.Brand.Id == brand.Id);
        }
    }

    public abstract partial class BaseBadgeCheckByTrip : BaseBadgeCheck, IBadgeCheckByTrip
    {
        /// <summary>
        /// Used by IsAlreadyEarned to match earned badges, so each subclass must return a distinct
        /// type.
        /// </summary>
        public abstract BadgeType BadgeType { get; }

        /// <summary>
        /// Returns the zaldevanBrand results first, then each brand's results in badgeBrands order.
        /// The brand lookup in tripsByBrand uses the brand Id as the key.
        /// </summary>
        public List<BadgeCheckResult> CheckForBadges(List<int> levels, List<Brand> badgeBrands, Brand zaldevanBrand, Dictionary<long, IEnumerable<Trip>> tripsByBrand,
            UserBadge[] earnedBadges)
        {
            // The stopwatch covers both phases and is disposed when the results are returned.
            using(new LoggingStopwatch($"Badge Checks for {GetType().Name}"))
            {
                var results = new List<BadgeCheckResult>();
                var zaldevanBadgeResults = CheckForZaldevanBadge(levels, zaldevanBrand, earnedBadges);
                if (zaldevanBadgeResults.Any())
                {
                    results.AddRange(zaldevanBadgeResults);
                }

                foreach (var brand in badgeBrands)
                {
                    var brandBadgeResults = CheckForBrandBadge(brand, levels, tripsByBrand, earnedBadges);
                    if (brandBadgeResults.Any())
                    {
                        results.AddRange(brandBadgeResults);
                    }
                }

                return results;
            }
        }
    }

    public abstract partial class BaseBadgeCheckByWaypoint : BaseBadgeCheck, IBadgeCheckByWaypoint, IBadgeCheck
    {
        public abstract BadgeType BadgeType { get; }

        /// <summary>
        /// Same flow as the trip version, except that waypointsByBrand, keyed by brand Id, supplies
        /// the per-brand data.
        /// </summary>
        public List<BadgeCheckResult> CheckForBadges(List<int> levels, List<Brand> badgeBrands, Brand zaldevanBrand,
            Dictionary<long, IEnumerable<Waypoint>> waypointsByBrand, UserBadge[] earnedBadges)
        {
            using (new LoggingStopwatch($"Badge Checks for {GetType().Name}"))
            {
                var results = new List<BadgeCheckResult>();
                var zaldevanBadgeResults = CheckForZaldevanBadge(levels, zaldevanBrand, earnedBadges);
                if (zaldevanBadgeResults.Any())
                {
                    results.AddRange(zaldevanBadgeResults);
                }

                foreach (var brand in badgeBrands)
                {
                    var brandBadgeResults = CheckForBrandBadge(brand, levels, waypointsByBrand, earnedBadges);
                    if (brandBadgeResults.Any())
                    {
                        results.AddRange(brandBadgeResults);
                    }
                }

                return results;
            }
        }
    }

    /// <summary>
    /// Works from share counts instead of trip or waypoint records. Each level is compared directly
    /// with a count, so results carry no trip and use the time of the check as the earn time.
    /// </summary>
    public abstract class BaseSharesBadgeCheck : BaseBadgeCheck, IBadgeCheckByShares
    {
        public abstract BadgeType BadgeType { get; }

        public List<BadgeCheckResult> CheckForBadges(List<int> levels, List<Brand> badgeBrands, Brand zaldevanBrand,
            ShareStatisticsModel shareStats, UserBadge[] earnedBadges)
        {
            using (new LoggingStopwatch($"Badge Checks for {GetType().Name}"))
            {
                var results = new List<BadgeCheckResult>();
                var zaldevanBadgeResults = CheckForZaldevanBadge(levels, zaldevanBrand, earnedBadges, shareStats);
                if (zaldevanBadgeResults.Any())
                {
                    results.AddRange(zaldevanBadgeResults);
                }

                foreach (var brand in badgeBrands)
                {
                    var brandBadgeResults = CheckForBrandBadge(brand, levels, shareStats, earnedBadges);
                    if (brandBadgeResults.Any())
                    {
                        results.AddRange(brandBadgeResults);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Maps the badge type to a per-brand share count keyed by brand Id. Any other badge type
        /// throws NotImplementedException, so a subclass must return one of these four share types.
        /// </summary>
        private Dictionary<long, int> SharesByBrandForBadgeType(ShareStatisticsModel shareStats)
        {
            switch (BadgeType)
            {
                case BadgeType.TotalSharedCatches:
                    return shareStats.CatchSharesByBrand;
                case BadgeType.TotalSharedGear:
                    return shareStats.GearSharesByBrand;
                case BadgeType.TotalSharedTrips:
                    return shareStats.TripSharesByBrand;
                case BadgeType.TotalSharedWaypoints:
                    return shareStats.WaypointSharesByBrand;
                default:
                    throw new System.NotImplementedException($"don't know what to do with {BadgeType} in {nameof(BaseSharesBadgeCheck)}.{nameof(SharesByBrandForBadgeType)}");
            }
        }

        /// <summary>
        /// Counterpart of SharesByBrandForBadgeType that returns the total across all brands.
        /// Unknown badge types throw in the same way.
        /// </summary>
        private int TotalSharesForBadgeType(ShareStatisticsModel shareStats)
        {
            switch (BadgeType)
            {
                case BadgeType.TotalSharedCatches:
                    return shareStats.TotalCatchShares;
                case BadgeType.TotalSharedGear:
                    return shareStats.TotalGearShares;
                case BadgeType.TotalSharedTrips:
                    return shareStats.TotalTripShares;
                case BadgeType.TotalSharedWaypoints:
                    return shareStats.TotalWaypointShares;
                default:
                    throw new System.NotImplementedException($"don't know whar to do with {BadgeType} in {nameof(BaseSharesBadgeCheck)}.{nameof(TotalSharesForBadgeType)}");
            }
        }

        /// <summary>
        /// Compares each level directly with the total share count. For example, with 3 shares and
        /// levels 1, 5 and 10, level 1 is awarded unless already earned, and the loop stops at 5.
        /// </summary>
        protected List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand manufacturer, UserBadge[] earnedBadges, ShareStatisticsModel shareStats)
        {
            var results = new List<BadgeCheckResult>();
            var totalSharesForBadgeType = TotalSharesForBadgeType(shareStats);
            // A zero or negative total returns the empty list before any level is checked.
            if(totalSharesForBadgeType <= 0)
            {
                return results;
            }
            foreach (var level in levels)
            {
                // The earned test runs before the threshold test, so an earned level never stops
                // the loop.
                if( IsAlreadyEarned(level, BadgeType, manufacturer, earnedBadges))
                {
                    continue;
                }
                if( level > totalSharesForBadgeType)
                {
                    break;
                }
                // TimeEarned is the moment of the check, and no trip is attached.
                results.Add(new BadgeCheckResult(true, manufacturer, System.DateTimeOffset.Now, null, level));
            }
            return results;
        }

        protected List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels, ShareStatisticsModel shareStats, UserBadge[] earnedBadges)
        {
            // A brand with no entry in the dictionary, or with a count of zero or less, yields no
            // results.
            if(!SharesByBrandForBadgeType(shareStats).TryGetValue(brand.Id, out var brandShares) || brandShares <= 0)
            {
                return new List<BadgeCheckResult>();
            }

            var results = new List<BadgeCheckResult>();
            foreach (var level in levels)
            {
                if( IsAlreadyEarned(level, BadgeType, brand, earnedBadges))
                {
                    continue;
                }
                if( level > brandShares)
                {
                    break;
                }
                results.Add(new BadgeCheckResult(true, brand, System.DateTimeOffset.Now, null, level));
            }
            return results;
        }
    }

    /// <summary>
    /// Trip-count badges that can be limited to one TripMode. In the per-brand check a null
    /// ModeFilter keeps every trip. The zaldevanBrand check passes ModeFilter on to
    /// GetCompletedTrips.
    /// </summary>
    public abstract class BaseTripModeBadgeCheck : BaseBadgeCheckByTrip
    {
        protected abstract JalvoTro.Shared.Enums.TripMode? ModeFilter { get; }

        private readonly TripDataService _tripDataService;

        protected BaseTripModeBadgeCheck(TripDataService tripDataService)
        {
            _tripDataService = tripDataService;
        }

        protected override List<BadgeCheckResult> CheckForZaldevanBadge(List<int> levels, Brand zaldevanBrand,
            UserBadge[] earnedBadges)
        {
            ServiceResult<IEnumerable<ITripForLogbook>> tripSrvResp;
            using (new LoggingStopwatch("GetCompletedTrips"))
            { 
                tripSrvResp = _tripDataService.GetCompletedTrips(ModeFilter, 1000, 0);
                // On failure the message is logged and an empty list is returned, so no badges are
                // awarded and nothing is thrown.
                if (tripSrvResp.Failure)
                {
                    LoggingService.LogException(new System.ApplicationException(tripSrvResp.FailureMessage), "Failed checking NumberOfTripsByMotorCheck");
                    return new List<BadgeCheckResult>();
                }   
            }
            var allTrips = tripSrvResp.Payload;
            // Sorting by TripStart makes level N match the Nth trip in time, and that trip's start
            // becomes the earn time. For example, with 4 trips and levels 1 and 10, level 1 takes
            // the earliest trip and level 10 finds nothing.
            var filteredTrips = allTrips.OrderBy(c => c.TripStart).ToList();

            var results = new List<BadgeCheckResult>();
            foreach (var level in levels)
            {
                if( IsAlreadyEarned(level, BadgeType, zaldevanBrand, earnedBadges))
                {
                    continue;
                }

                // Skip(level - 1) selects the trip that reached the level. When the list is
                // shorter than the level it yields null, which ends the loop.
                var currentTrip = filteredTrips.Skip(level - 1).Take(1)
                    .FirstOrDefault(); // subtract 1 because list IDs are 0 based
                if (currentTrip == null)
                {
                    break;
                }
                results.Add(new BadgeCheckResult(true, zaldevanBrand, currentTrip.TripStart, currentTrip.Id, level));
            }
            return results;
        }

        protected override List<BadgeCheckResult> CheckForBrandBadge(Brand brand, List<int> levels,
            Dictionary<long, IEnumerable<Trip>> tripsByBrand, UserBadge[] earnedBadges)
        {
            // A brand missing from tripsByBrand yields no results.
            if (!tripsByBrand.TryGetValue(brand.Id, out var allTrips))
                return new List<BadgeCheckResult>();

            // The filter applies only when a mode is set. The ToList result replaces allTrips for
            // the rest of the method.
            if(ModeFilter.HasValue)
                allTrips = allTrips.Where(t => t.TripMode == this.ModeFilter).ToList();

            var results = new List<BadgeCheckResult>();
            foreach (var level in levels)
            {
                // check already earned badges
                if( IsAlreadyEarned(level, BadgeType, brand, earnedBadges))
                {
                    continue;
                }
                // Unlike the zaldevanBrand path, trips are not reordered here, so level N uses the
                // Nth trip in the order the dictionary supplies them.
                var currentTrip = allTrips.Skip(level - 1).FirstOrDefault(); // subtract 1 because list IDs are 0 based
                if (currentTrip == null)
                {
                    break;
                }

                results.Add(new BadgeCheckResult(true, brand, currentTrip.TripStart, currentTrip.Id, level));
            }
            return results;
        }
    }
}
