/*
 * Works out which brand badges the user has earned and stores newly earned ones. Event methods
 * such as CatchSaved, TripEnded or the share methods pick a set of badge checks and an optional
 * brand filter, then queue CheckForBadges on the thread pool. Under an async lock, CheckForBadges
 * narrows the brands to the fixed badge brand list and lazily loads per-brand waypoints, finished
 * trips and share statistics so every check in the run shares them. It then runs each check
 * against the stored badges, saves each level earned, and may publish a BadgeEarnedMessage. The
 * read methods return stored badges, and GenerateAllBadges builds unearned placeholder badges for
 * every type, level and brand.
 */
using JalvoTro.Shared.Badges;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Badges.Checks;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository;
using MoreLinq;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Services.Badges
{
    /// <summary>
    /// Stateful service: it caches the badge brand list per instance and uses one lock for all
    /// badge runs, so it is meant to be shared rather than created per call.
    /// </summary>
    public class BadgesService : IBadgesService
    {
        /// <summary>
        /// Lets only one CheckForBadges run at a time, so overlapping triggers run one after
        /// another and each reads the stored badges only after the previous run has saved its own.
        /// </summary>
        private readonly AsyncLock _BadgeCheckLock = new AsyncLock();

        private readonly UserBadgeDataService _userBadgeDataService;
        private readonly BrandDataService _brandDataService;
        private readonly UserLureDataService _userLureDataService;
        private readonly UserRigDataService _userRigDataService;
        private readonly UserVesselDataService _userVesselDataService;
        private readonly WaypointRepository _waypointRepository;
        private readonly TripDataService _tripDataService;
        private readonly ApiService _apiService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Wraps per-check failures and share statistics failures so the logged exception names
        /// what failed while keeping the original as the inner exception.
        /// </summary>
        private class BadgeCheckException : Exception
        {
            public BadgeCheckException(string message) : base(message)
            {
            }

            public BadgeCheckException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }

        /// <summary>
        /// Compares brands by Id only, so brand objects loaded by different services still match in
        /// Intersect.
        /// </summary>
        private static readonly MfrIdComparer _mfrIdComparer = new MfrIdComparer();
        /// <summary>
        /// Filled on the first GetAllBadgeBrands call and kept for the life of the instance,
        /// including when some brand lookups failed and the list is short.
        /// </summary>
        private List<Brand> s_AllBrands;

        public BadgesService(UserBadgeDataService userBadgeDataService,
            BrandDataService brandDataService,
            UserLureDataService userLureDataService,
            UserRigDataService userRigDataService,
            UserVesselDataService userVesselDataService,
            WaypointRepository waypointRepository,
            TripDataService tripDataService,
            ApiService apiService,
            IMvxMessenger messenger)
        {
            _userBadgeDataService = userBadgeDataService;
            _brandDataService = brandDataService;
            _userLureDataService = userLureDataService;
            _userRigDataService = userRigDataService;
            _userVesselDataService = userVesselDataService;
            _waypointRepository = waypointRepository;
            _tripDataService = tripDataService;
            _apiService = apiService;
            _messenger = messenger;
        }

        /// <summary>
        /// Copies the data service's GetAllMaxBadges payload into a list; a data service failure or
        /// any thrown exception becomes a failed ServiceResult instead of an exception.
        /// </summary>
        public ServiceResult<List<UserBadge>> GetEarnedBadges()
        {
            try
            {
                var maxBadgesforUserResult = _userBadgeDataService.GetAllMaxBadges();

                if (maxBadgesforUserResult.Failure) return ServiceResult<List<UserBadge>>.IsFailure($"Failed getting badges from repo {maxBadgesforUserResult.FailureMessage}");

                var earnedBadges = maxBadgesforUserResult.Payload.ToList();

                return ServiceResult<List<UserBadge>>.IsSuccess(earnedBadges);
            }
            catch (Exception ex)
            {
                return ServiceResult<List<UserBadge>>.IsFailure("Failed getting all badges for user", ex);
            }
        }

        /// <summary>
        /// Same shape as GetEarnedBadges but reads the badges stored for one trip; an unknown trip
        /// id gives whatever the data service returns for it.
        /// </summary>
        public ServiceResult<List<UserBadge>> GetEarnedBadgesForTrip(int tripId)
        {
            try
            {
                var allBadgesForTrip = _userBadgeDataService.GetAllBadgesForTrip(tripId);

                if (allBadgesForTrip.Failure) return ServiceResult<List<UserBadge>>.IsFailure($"Failed getting badges from repo {allBadgesForTrip.FailureMessage}");

                var earnedBadges = allBadgesForTrip.Payload.ToList();

                return ServiceResult<List<UserBadge>>.IsSuccess(earnedBadges);
            }
            catch (Exception ex)
            {
                return ServiceResult<List<UserBadge>>.IsFailure("Failed getting all badges for user", ex);
            }
        }

        /// <summary>
        /// Result has one entry per possible badge, in the order of allPossibleBadges, with the
        /// stored earned badge swapped in where type, level and brand id all match.
        /// </summary>
        private List<UserBadge> CombineEarnedAndPossibleBadges(UserBadge[] earnedBadges, List<UserBadge> allPossibleBadges)
        {
            var badgesToReturn = new List<UserBadge>();
            foreach (var possibleBadge in allPossibleBadges)
            {
                // SingleOrDefault throws if two earned badges share type, level and brand id, and
                // b.Brand or possibleBadge.Brand being null throws too.
                var badgeToAdd = earnedBadges.SingleOrDefault(b =>
                    b.Type == possibleBadge.Type &&
                    b.Level == possibleBadge.Level &&
                    b.Brand.Id == possibleBadge.Brand.Id);

                badgesToReturn.Add(badgeToAdd ?? possibleBadge);
            }

            return badgesToReturn;
        }

        /// <summary>
        /// Builds the full grid of unearned badges; for example, a type with 3 levels and the 5
        /// badge brands gives 15 badges, and the list holds that product summed over every
        /// BadgeType value.
        /// </summary>
        private List<UserBadge> GenerateAllBadges()
        {
            var allBadgeTypes = Enum.GetValues(typeof(BadgeType));
            var allBrands = GetAllBadgeBrands();

            var badges = new List<UserBadge>();
            foreach (BadgeType badgeType in allBadgeTypes)
            {
                var levels = BadgeLevels.Levels(badgeType);
                var testBadges = CreateBadgeList(badgeType, levels, allBrands);

                badges.AddRange(testBadges);
            }

            return badges;
        }

        /// <summary>
        /// Looked up by name on every access rather than cached like the badge brand list, so it is
        /// null whenever the lookup fails.
        /// </summary>
        private Brand ZaldevanBrand => GetBrandByName("Zaldevan");

        /// <summary>
        /// Only brands found by name make it in; with two lookups failing on the first call, the
        /// cached list holds three brands from then on.
        /// </summary>
        private List<Brand> GetAllBadgeBrands()
        {
            if (s_AllBrands == null)
            {
                var brandNames = new[]
                {
                    "Vibe", "13 Fishing", "Lightning Kayak", "FenreNia", "Alrevia"
                };

                s_AllBrands = new List<Brand>();
                s_AllBrands.AddRange(brandNames.Select(GetBrandByName).Where(b => b != null).ToList());
            }

            return s_AllBrands;
        }

        /// <summary>
        /// Turns a failed lookup into null so callers can filter missing brands out.
        /// </summary>
        private Brand GetBrandByName(string name)
        {
            var brandResult = _brandDataService.GetByName(name);

            if (brandResult.Failure) return null;

            return brandResult.Payload;
        }

        private List<UserBadge> CreateBadgeList(BadgeType badgeType, IReadOnlyCollection<int> levels, List<Brand> allBrands)
        {
            return levels.SelectMany(level => CreateBadgesForBrands(badgeType, level, allBrands)).ToList();
        }

        private List<UserBadge> CreateBadgesForBrands(BadgeType badgeType, int level, List<Brand> allBrands)
        {
            return allBrands.Select(b => CreateBadge(badgeType, in level, b)).ToList();
        }

        /// <summary>
        /// Placeholder badge: Id -1 with no Earned time and no TripId marks it as not earned and
        /// not stored.
        /// </summary>
        private UserBadge CreateBadge(BadgeType badgeType, in int level, Brand brand)
        {
            var zaldevan = new UserBadge();
            zaldevan.Brand = brand;
            zaldevan.Id = -1;
            zaldevan.Earned = null;
            zaldevan.Level = level;
            zaldevan.TripId = null;
            zaldevan.Type = badgeType;

            return zaldevan;
        }

        /// <summary>
        /// With no snapshot, or a snapshot whose gear has no known brand, the catch checks run for
        /// every badge brand because null means no filter.
        /// </summary>
        public void CatchSaved(GearSnapshot gearSnapshot = null)
        {
            if (gearSnapshot == null)
            {
                QueueBadgeChecks(BadgeChecks.CatchChecks());
            }
            else
            {
                var brandsInSnapshot = BrandsForSnapshot(gearSnapshot);
                QueueBadgeChecks(BadgeChecks.CatchChecks(), brandsInSnapshot.Any() ? brandsInSnapshot : null);
            }
        }

        /// <summary>
        /// Unlike CatchSaved, a null snapshot queues nothing; a snapshot without brands still
        /// queues the waypoint checks for all badge brands.
        /// </summary>
        public void GearChangeSaved(GearSnapshot gearSnapshot = null)
        {
            if (gearSnapshot == null) return;

            var brandsInSnapshot = BrandsForSnapshot(gearSnapshot);
            QueueBadgeChecks(BadgeChecks.WaypointChecks(), brandsInSnapshot.Any() ? brandsInSnapshot : null);
        }




        /// <summary>
        /// Same rules as GearChangeSaved: waypoint checks, skipped entirely when no snapshot is
        /// given.
        /// </summary>
        public void TripStarted(GearSnapshot gearSnapshot = null)
        {
            if (gearSnapshot == null) return;

            var brandsInSnapshot = BrandsForSnapshot(gearSnapshot);
            QueueBadgeChecks(BadgeChecks.WaypointChecks(), brandsInSnapshot.Any() ? brandsInSnapshot : null);
        }
        /// <summary>
        /// Trip end and trip edit run different check sets; a null brands argument checks every
        /// badge brand.
        /// </summary>
        public void TripEnded(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.TripEndBadgeChecks(), brands);
        public void TripEdited(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.TripBadgeChecks(), brands);

        /// <summary>
        /// All four share events queue the same share checks, which fetch share statistics from the
        /// API once per run.
        /// </summary>
        public void GearShared(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.ShareChecks(), brands);
        public void WaypointShared(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.ShareChecks(), brands);
        public void CatchShared(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.ShareChecks(), brands);
        public void TripShared(IEnumerable<Brand> brands = null) => QueueBadgeChecks(BadgeChecks.ShareChecks(), brands);

        /// <summary>
        /// The only entry point that defaults publish to false, so a full recheck stores new badges
        /// without announcing them unless asked.
        /// </summary>
        public void TriggerAllBadgeChecks(IEnumerable<Brand> brands = null, bool publish = false)
        {
            QueueBadgeChecks(BadgeChecks.AllBadgeChecks(), brands, publish);
        }

        /// <summary>
        /// Returns at once; the work runs on a pool thread, and callers get no task, result or
        /// error back, since CheckForBadges logs its own failures.
        /// </summary>
        private void QueueBadgeChecks(IEnumerable<IBadgeCheck> checks, IEnumerable<Brand> brands = null, bool publish = true)
        {
            // The async lambda becomes a fire-and-forget callback, so any exception escaping
            // CheckForBadges could not be observed here; CheckForBadges catches everything to
            // prevent that.
            System.Threading.ThreadPool.QueueUserWorkItem(async o => await CheckForBadges(checks, brands, publish));
        }

        /// <summary>
        /// Runs inside the lock; a failure in one check is logged and the loop moves on, while
        /// failing to read the stored badges ends the run with nothing saved or published.
        /// </summary>
        private async Task CheckForBadges(IEnumerable<IBadgeCheck> checks, IEnumerable<Brand> brands = null, bool publish = true)
        {
            try
            {
                using (await _BadgeCheckLock.LockAsync())
                {
                    var newlyEarnedBadges = new Dictionary<UserBadge, ThemedExperienceData>();

                    // Intersect keeps only brands that are also badge brands and drops duplicate
                    // ids; for example, a snapshot giving [Vibe, Vibe, SomeOtherBrand] checks only
                    // Vibe, and an empty list checks nothing.
                    List<Brand> brandsToCheck = brands == null ? GetAllBadgeBrands() : brands.Intersect(GetAllBadgeBrands(), _mfrIdComparer).ToList();

                    // Preload all usergear items into brands here and cache to use for all checks so brand checks don't need to query for waypoints again and again and again and again and....
                    var waypointsByBrand = new Lazy<Dictionary<long, IEnumerable<Waypoint>>>(() =>
                    {
                        var val = new Dictionary<long, IEnumerable<Waypoint>>();
                        foreach (var brand in brandsToCheck)
                        {
                            val[brand.Id] = GetWaypointsForBrand(brand).ToList();
                        }

                        return val;
                    });

                    // Reading this forces waypointsByBrand to load first, since trips come from
                    // the waypoints' trip ids; with the default Lazy mode, an exception while
                    // loading is cached and rethrown to every later check that reads Value.
                    var tripsByBrand = new Lazy<Dictionary<long, IEnumerable<Trip>>>(() =>
                    {
                        var val = new Dictionary<long, IEnumerable<Trip>>();
                        foreach (var kvp in waypointsByBrand.Value)
                        {
                            val[kvp.Key] = GetFinishedTripsForWaypoints(kvp.Value);
                        }

                        return val;
                    });

                    // Runs only when a share check first awaits it, so runs without share checks
                    // make no API call; a failed result surfaces as a BadgeCheckException inside
                    // that check's try block.
                    var getShareStatisticsTask = new AsyncLazy<ShareStatisticsModel>(async () =>
                    {
                        var result = await _apiService.GetShareStatistics();
                        if (result.Failure)
                            throw new BadgeCheckException(
                                $"Failed to fetch share statistics: {result.FailureMessage}");
                        return result.Payload;
                    });

                    // Every check receives the same snapshot of stored badges, taken once before
                    // the loop.
                    var currentBadgesResult = _userBadgeDataService.GetAllBadges();
                    if (currentBadgesResult.Failure)
                    {
                        LoggingService.LogException(new ApplicationException("Failed getting badges when checking for new badges"));
                        return;
                    }

                    var currentBadges = currentBadgesResult.Payload;

                    var newBadges = new List<UserBadge>();

                    // Checks run in the order given; the Lazy caches mean only the first check of
                    // each kind pays for the database or API loads.
                    foreach (var badgeCheck in checks)
                    {
                        try
                        {
                            var levels = BadgeLevels.Levels(badgeCheck.BadgeType);

                            IEnumerable<BadgeCheckResult> badgeCheckResults;
                            switch (badgeCheck)
                            {
                                case IBadgeCheckByWaypoint wayPointCheck:
                                    // ZaldevanBrand is looked up by name on each access, so each
                                    // check here queries the brand service again and may get null.
                                    badgeCheckResults = wayPointCheck.CheckForBadges(levels.ToList(), brandsToCheck, ZaldevanBrand, waypointsByBrand.Value, currentBadges);
                                    break;
                                case IBadgeCheckByTrip tripCheck:
                                    badgeCheckResults = tripCheck.CheckForBadges(levels.ToList(), brandsToCheck, ZaldevanBrand, tripsByBrand.Value, currentBadges);
                                    break;
                                case IBadgeCheckByShares sharesCheck:
                                    badgeCheckResults = sharesCheck.CheckForBadges(levels.ToList(), brandsToCheck, ZaldevanBrand, await getShareStatisticsTask, currentBadges);
                                    break;
                                default:
                                    throw new ArgumentException($"Invalid badge check type {badgeCheck.GetType()}");
                            }

                            foreach (var badgeCheckResult in badgeCheckResults)
                            {
                                if (!badgeCheckResult.IsSuccess) continue; //Badge check completely failed, not just "did not earn" in which case Level is null

                                if (!badgeCheckResult.Level.HasValue) continue; //Did not earn any badges

                                var badge = new UserBadge();
                                badge.Brand = badgeCheckResult.Brand;
                                badge.Earned = badgeCheckResult.TimeEarned;
                                badge.Level = badgeCheckResult.Level.Value;
                                badge.TripId = badgeCheckResult.EarnedTripId;
                                badge.Type = badgeCheck.BadgeType;
                                badge.LastUpdated = DateTimeOffset.Now;

                                // Only badges the data service stores successfully are kept for
                                // publishing; a failed insert is dropped without logging.
                                var badgeInsert = _userBadgeDataService.Create(badge);
                                if (badgeInsert.Success)
                                    newBadges.Add(badgeInsert.Payload);
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggingService.LogException(new BadgeCheckException(
                                $"Badge check {badgeCheck.BadgeType} failed: {ex.Message}", ex));
                        }
                    }

                    // Each new badge is paired with the themed experience data for its brand for
                    // the published message.
                    foreach (var userBadge in newBadges)
                    {
                        newlyEarnedBadges.Add(userBadge,
                            ThemedExperienceData.ThemedExperienceForBrand(userBadge.Brand));
                    }

                    // Nothing is published when publish is false or no badge was stored in this
                    // run.
                    if (publish)
                    {
                        if (newlyEarnedBadges.Any())
                        {
                            var message = new BadgeEarnedMessage(this, newlyEarnedBadges);

                            _messenger.Publish(message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, $"Badge Check failed");
            }
        }

        /// <summary>
        /// Gathers the user's lures, rigs and vessels for the brand, skipping any kind whose lookup
        /// fails, then asks for the waypoints that used any of that gear.
        /// </summary>
        private IEnumerable<Waypoint> GetWaypointsForBrand(Brand brand)
        {
            var brandId = brand.Id;

            var lures = _userLureDataService.GetItemsForBrand(brandId);
            var rigs = _userRigDataService.GetItemsForBrand(brandId);
            var vessels = _userVesselDataService.GetItemsForBrand(brandId);

            // The concatenation is lazy and is enumerated by both Any and GroupBy below.
            var gearTypesGroups = (lures.Success ? lures.Payload : Enumerable.Empty<PelraRio.Domain.UserGear.UserGear>())
                .Concat(rigs.Success ? rigs.Payload : Enumerable.Empty<PelraRio.Domain.UserGear.UserGear>())
                .Concat(vessels.Success ? vessels.Payload : Enumerable.Empty<PelraRio.Domain.UserGear.UserGear>());

            if (!gearTypesGroups.Any()) return Enumerable.Empty<Waypoint>();

            // For example, two lures with ids 4 and 7 and one vessel with id 9 become two groups,
            // one per gear type name, holding [4, 7] and [9]; gear with a null Id throws here,
            // failing the check that triggered the load.
            var gearGroups = gearTypesGroups.GroupBy(ug => ug.GearType)
                .Select(g => (g.Key.ToString(), g.Select(ug => ug.Id.Value)));

            var waypointsWithId = _waypointRepository.GetWaypointsWithUserGear(gearGroups);
            if (waypointsWithId.Failure)
                return Enumerable.Empty<Waypoint>();

            return waypointsWithId.Payload.Select(w => w.ToDomain()).ToList();
        }

        /// <summary>
        /// Waypoints with no trip are ignored and shared trip ids are queried once; a failed trip
        /// query is logged and treated as no trips.
        /// </summary>
        private IEnumerable<Trip> GetFinishedTripsForWaypoints(IEnumerable<Waypoint> waypoints)
        {
            if (!waypoints.Any()) return Enumerable.Empty<Trip>();

            var tripIds = waypoints.Where(w => w.TripId != null).Select(w => w.TripId.Value).Distinct();
            var trips = _tripDataService.GetTrips(tripIds);
            if (trips.Failure)
            {
                LoggingService.LogServiceResult(trips);
                return Enumerable.Empty<Trip>();
            }

            // A trip counts as finished only when it has an end time and no Deleted time.
            var finishedTrips = trips.Payload
                .Where(t => t.TripEnd.HasValue && t.Deleted.HasValue == false).SafeToArray();

            return finishedTrips;
        }

        /// <summary>
        /// Collects the brands of the snapshot's lure, rig parts and vessel; a rig can add up to
        /// three brands, duplicates are kept, and any failed lookup or missing link is skipped.
        /// </summary>
        private List<Brand> BrandsForSnapshot(GearSnapshot gearSnapshot)
        {
            var brandsInSnapshot = new List<Brand>();
            if (gearSnapshot == null) return brandsInSnapshot;

            if (gearSnapshot.UserLureReference != null)
            {
                var userLureResult = _userLureDataService.Get(gearSnapshot.UserLureReference.Id);
                if (userLureResult.Success && userLureResult.Payload?.Lure?.Brand != null)
                {
                    brandsInSnapshot.Add(userLureResult.Payload.Lure.Brand);
                }
            }

            // The rig's line, rod and reel brands are each added independently, so one missing
            // part does not hide the others.
            if (gearSnapshot.UserRigReference != null)
            {
                var userRigResult = _userRigDataService.Get(gearSnapshot.UserRigReference.Id);
                if (userRigResult.Success)
                {
                    var userRig = userRigResult.Payload;
                    if (userRig?.UserLine?.Line?.Brand != null)
                    {
                        brandsInSnapshot.Add(userRig.UserLine.Line.Brand);
                    }

                    if (userRig?.UserRod?.Rod?.Brand != null)
                    {
                        brandsInSnapshot.Add(userRig.UserRod.Rod.Brand);
                    }

                    if (userRig?.UserReel?.GearFamily?.Brand != null)
                    {
                        brandsInSnapshot.Add(userRig.UserReel.GearFamily.Brand);
                    }
                }
            }

            if (gearSnapshot.UserVesselReference != null)
            {
                var userVesselResult = _userVesselDataService.Get(gearSnapshot.UserVesselReference.Id);
                if (userVesselResult.Success)
                {
                    var userVessel = userVesselResult.Payload;
                    if (userVessel?.Vessel?.Brand != null)
                    {
                        brandsInSnapshot.Add(userVessel.Vessel.Brand);
                    }
                }
            }

            return brandsInSnapshot;
        }

        /// <summary>
        /// Two null brands are equal and a null brand is never equal to a non-null one.
        /// </summary>
        private class MfrIdComparer : IEqualityComparer<Brand>
        {
            public bool Equals(Brand x, Brand y)
            {
                return x?.Id == y?.Id;
            }

            public int GetHashCode(Brand obj)
            {
                // Null brands hash to -1; any other brand hashes to its Id, matching Equals.
                return obj?.Id ?? -1;
            }
        }

    }
}
