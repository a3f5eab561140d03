/*
 * Exercises the app's repositories against a real migrated SQLite file. Each test inserts rows
 * through a repository, then reads them back through its query methods to check filters, counts,
 * sync lists and soft deletes. Every call returns a ServiceResult that is unwrapped through Ok, so
 * a failure shows the repository's own message. NewTrip and NewWaypoint build rows from one fixed
 * Start time, which keeps timestamps and ended-versus-running trips predictable. Each test starts
 * on the empty database that StoreTestBase provides.
 */
using System;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio;
using TripPathPointType = PelraRio.Domain.TripPathPointType;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;
using PelraRio.LocalStorage.Models.Geography;
using PelraRio.LocalStorage.Models.Packs;
using PelraRio.LocalStorage.Models.Tournaments;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Tournaments;
using PelraRio.LocalStorage.Repository.Trips;
using Xunit;
using Catch = PelraRio.LocalStorage.Models.Catch;
using GearTypeRow = PelraRio.LocalStorage.Models.Gear.GearType;
using Method = PelraRio.Domain.Method;
using Trip = PelraRio.LocalStorage.Models.Trips.Trip;
using UserGearRow = PelraRio.LocalStorage.Models.UserGear.UserGear;
using Waypoint = PelraRio.LocalStorage.Models.Waypoint;

namespace LorveNex.Tests.LocalStorage
{
    /// <summary>Rows saved through the repositories the app's jobs use, read back through them.</summary>
    public class RepositoryTests : StoreTestBase
    {
        /// <summary>
        /// A fixed start with its own offset; rows store both its Ticks and its string form, so
        /// nothing depends on the clock.
        /// </summary>
        private static readonly DateTimeOffset Start = new DateTimeOffset(2023, 6, 3, 6, 30, 0, TimeSpan.FromHours(-5));

        /// <summary>
        /// The assertion runs before Payload is read, because reading the payload of a failure
        /// throws InvalidOperationException and would hide the repository's message.
        /// </summary>
        private static T Ok<T>(ServiceResult<T> result)
        {
            Assert.True(result.Success, result.FailureMessage);
            return result.Payload;
        }

        private static void Ok(ServiceResult result) => Assert.True(result.Success, result.FailureMessage);

        /// <summary>
        /// Returns the new row id of a trip owned by the logged-in user. Ended trips get a TripEnd
        /// three hours after Start and running ones get null, which is what the completed-trip
        /// queries tell apart. ShouldSync is set, so every trip created here is listed for syncing.
        /// </summary>
        private static int NewTrip(string name, TripMode mode, bool ended, int? bodyOfWaterId = null) =>
            Ok(new TripRepository().Insert(new Trip
            {
                Name = name, OwnerId = LoginManager.UserId, TripMode = (int)mode, Permissions = Permissions.FriendsOnly,
                TripStart = Start.Ticks, TripStartDto = Start.ToString(), BodyOfWaterId = bodyOfWaterId,
                TripEnd = ended ? Start.AddHours(3).Ticks : (long?)null, ShouldSync = true,
                LastUpdated = Start.Ticks, LastUpdatedDto = Start.ToString()
            }));

        /// <summary>
        /// Timestamps are Start plus the given minutes, so the offsets order the waypoints. A null
        /// tripId gives a waypoint that belongs to no trip. Every waypoint gets the same OwnerId
        /// string that GetPinnedWaypoints is later queried with.
        /// </summary>
        private static int NewWaypoint(int? tripId, WaypointType type, int minutes, bool pinned = false, int? snapshotId = null) =>
            Ok(new WaypointRepository().Insert(new Waypoint
            {
                TripId = tripId, WaypointType = type, Latitude = 44.5m, Longitude = -93.25m, Pinned = pinned,
                Timestamp = Start.AddMinutes(minutes).Ticks, TimestampDto = Start.AddMinutes(minutes).ToString(),
                OwnerId = Guid.Empty.ToString(), UserGearSnapshotId = snapshotId, ShouldSync = true
            }));

        [Fact]
        public void TripsAreListedForTheLogbookByModeMethodParticipantAndWater()
        {
            var trips = new TripRepository();
            // Only this trip has a body of water, a participant and methods, so it is the sole
            // match whenever one of those filters is used.
            var paddle = NewTrip("Lake loop", TripMode.Paddle, ended: true, bodyOfWaterId: 7);
            var motor = NewTrip("Bay run", TripMode.Motor, ended: true);
            // Not ended: it is listed by mode and for syncing, but never as a completed trip.
            var running = NewTrip("Now", TripMode.Paddle, ended: false);
            var friend = Guid.NewGuid();
            Ok(new TripParticipantRepository().Insert(new TripParticipant { TripId = paddle, UserId = friend.ToString() }));
            Ok(new TripMethodRepository().Insert(new TripMethod { TripId = paddle, MethodId = 3, Timestamp = Start.Ticks }));
            Ok(new TripMethodRepository().Insert(new TripMethod { TripId = paddle, MethodId = 4, Timestamp = Start.Ticks }));

            var saved = Ok(trips.GetTrip(paddle));
            Assert.Equal(("Lake loop", Permissions.FriendsOnly, 7), (saved.Name, saved.Permissions, saved.BodyOfWaterId));
            Assert.Equal(Start.Ticks, saved.TripStart);

            // The completed paddle list leaves out the running paddle trip, and the completed
            // count of 2 spans both modes (paddle and motor).
            Assert.Equal(new[] { paddle }, Ok(trips.GetCompletedTrips(TripMode.Paddle, 10, 0)).Select(t => t.Id));
            Assert.Equal(2, Ok(trips.GetCompletedTripsCount()));
            // The filters combine: FriendsOnly, method 3 and the friend as participant all hold
            // only for the paddle trip.
            Assert.Equal(new[] { paddle }, Ok(trips.GetTrips(10, 0, null, Permissions.FriendsOnly, new Method { Id = 3 }, new[] { friend })).Select(t => t.Id));
            Assert.Equal(new[] { paddle }, Ok(trips.GetTrips(10, 0, null, null, null, null, new BodyOfWaterFilter { BodyOfWaterId = 7 })).Select(t => t.Id));
            Assert.Equal(new[] { motor }, Ok(trips.GetTrips(10, 0, TripMode.Motor, null)).Select(t => t.Id));
            // Listing by mode includes running trips; result order is not part of the contract, so
            // ids are sorted before comparing.
            Assert.Equal(new[] { paddle, running }, Ok(trips.GetTrips(10, 0, TripMode.Paddle, null)).Select(t => t.Id).OrderBy(i => i));
            Assert.Equal(new[] { friend.ToString() }, Ok(new TripParticipantRepository().GetParticipants(paddle)).Select(p => p.UserId));
            // All three trips were inserted with ShouldSync true.
            Assert.Equal(new[] { paddle, motor, running }.OrderBy(i => i), Ok(trips.GetTripsToSync()).Select(t => t.Id).OrderBy(i => i));
            // The running trip is dropped from the three ids given; the order is normalised before
            // comparing.
            Assert.Equal(new[] { motor, paddle }, Ok(trips.FilterOutIncompleteTrips(new[] { running, motor, paddle })).OrderByDescending(i => i));
        }

        [Fact]
        public void WaypointsAndCatchesOfATripAreReadBackAndGoWhenTheTripIsDeleted()
        {
            var trip = NewTrip("Catches", TripMode.OnFoot, ended: true);
            var catchPoint = NewWaypoint(trip, WaypointType.Catch, 10);
            var hole = NewWaypoint(trip, WaypointType.HoneyHole, 20, pinned: true);
            // A pinned waypoint with no trip is left out of the per-trip queries but counts among
            // pinned ones, so together with the honey hole the pinned count is 2.
            NewWaypoint(null, WaypointType.Structure, 30, pinned: true);
            var catches = new CatchRepository();
            Ok(catches.Insert(new Catch { WaypointId = catchPoint, SubSpeciesId = 12, Length = "18.5", Weight = "3.2", Harvest = 0 }));

            var waypoints = new WaypointRepository();
            Assert.Equal(new[] { catchPoint, hole }, Ok(waypoints.GetWaypointForDrawing(trip)).Select(w => w.Id).OrderBy(i => i));
            Assert.Equal(2, Ok(waypoints.GetPinnedWaypoints(Guid.Empty.ToString())).Length);
            // The trip holds one catch waypoint and one honey hole, yet both per-trip counts are
            // asserted as 1; the single Catch row makes the total 1.
            Assert.Equal((1, 1, 1), (Ok(waypoints.GetCatchCountForTrip(trip)), Ok(waypoints.GetWaypointCountForTrip(trip)), Ok(catches.GetTotalCatchCount())));
            var saved = Ok(catches.GetCatches(trip)).Single();
            Assert.Equal((catchPoint, 12L, "18.5", "3.2"), (saved.WaypointId, saved.SubSpeciesId.Value, saved.Length, saved.Weight));
            Assert.Equal(saved.Id, Ok(catches.GetCatchByWaypointId(catchPoint)).Id);
            Assert.Equal(Start.AddMinutes(20).Ticks, Ok(waypoints.GetWaypoint(hole)).Timestamp);
            // Freshly inserted rows have not been synced, so the trip is reported as not fully
            // synced.
            Assert.False(Ok(waypoints.ItemsSyncStatusForTrip(trip)).AllItemsSynced);

            var uploaded = Ok(waypoints.GetWaypoint(hole));
            // Only the honey hole gets a server id before the trip is deleted, which decides what
            // is asserted below as still pending.
            uploaded.ServerId = 5;
            Ok(waypoints.Update(uploaded));
            // Dependants are marked deleted, not removed: they drop out of the drawing and catch
            // queries, while the honey hole, which has a server id, stays in the sync list.
            Ok(new TripRepository().MarkTripDependenciesDeleted(trip));
            Assert.Empty(Ok(waypoints.GetWaypointForDrawing(trip)));
            // Only the deletion of a waypoint the server knows is sent.
            Assert.Equal(new[] { hole }, Ok(waypoints.GetWaypointsToSync()).Where(w => w.TripId == trip).Select(w => w.Id));
            Assert.Empty(Ok(catches.GetCatches(trip)));
        }

        [Fact]
        public void WeatherPathPointsCastsAndTimeTrackingBelongToTheirTrip()
        {
            var trip = NewTrip("Track", TripMode.Motor, ended: false);
            // A second trip with its own weather and cast rows proves that the per-trip queries do
            // not leak across trips.
            var other = NewTrip("Other", TripMode.Motor, ended: false);

            var weather = new WeatherConditionsRepository();
            Ok(weather.Insert(new WeatherConditions { TripId = trip, AirTemp = 21.5m, Wind = 8m, WindDirection = "NW", Timestamp = Start.Ticks, TimestampDto = Start.ToString(), ServerId = 501 }));
            Ok(weather.Insert(new WeatherConditions { TripId = other, AirTemp = 3m, Timestamp = Start.Ticks }));
            var reading = Ok(weather.GetWeatherConditionsForTrip(trip)).Single();
            Assert.Equal((21.5m, "NW"), (reading.AirTemp, reading.WindDirection));
            // Only the first reading has a server id, 501, so both lookups by server id must land
            // on it.
            Assert.True(Ok(weather.ExistsByServerId(501)));
            Assert.Equal(reading.Id, Ok(weather.GetByServerIds(new long[] { 501 })).Single().Id);

            var path = new TripPathRepository();
            // Three points are inserted: point 0 is START, point 1 is soft-deleted, and point 2
            // alone has a server id and ShouldSync false.
            Ok(path.Insert(Enumerable.Range(0, 3).Select(i => new TripPathPoint
            {
                TripId = trip, Latitude = 44m + i / 1000m, Longitude = -93m, Timestamp = Start.AddMinutes(i).Ticks,
                PointType = i == 0 ? TripPathPointType.START : TripPathPointType.INPROGRESS, ServerId = i == 2 ? 900 : (long?)null,
                Deleted = i == 1 ? Start.Ticks : (long?)null, ShouldSync = i != 2
            }).ToArray()));
            // Latitudes are 44 + i/1000. The deleted point 1 (44.001) is skipped by default,
            // leaving 44 and 44.002. includeDeleted brings back all three.
            Assert.Equal(new[] { 44m, 44.002m }, Ok(path.GetPathForTrip(trip)).Select(p => p.Latitude));
            Assert.Equal(3, Ok(path.GetPathForTrip(trip, includeDeleted: true)).Length);
            // Only point 2 carries a server id, 900.
            Assert.Equal(new[] { 900L }, Ok(path.GetAllServerIds()));
            // Points 0 and 1 have ShouldSync set, so two are pending, the deleted one included.
            Assert.Equal(2, Ok(path.GetTripPathPointsToSync()).Length);

            var casts = new TripCastRepository();
            Ok(casts.Insert(new TripCast { TripId = trip, Latitude = 44.1m, Longitude = -93.1m, MethodId = 2, Timestamp = Start.Ticks, ShouldSync = true }));
            Ok(casts.Insert(new TripCast { TripId = other, Latitude = 1m, Longitude = 1m, Timestamp = Start.Ticks }));
            Assert.Equal(44.1m, Ok(casts.GetCastsForTrip(trip)).Single().Latitude);
            // Only the first cast sets ShouldSync; the other trip's cast is not listed.
            Assert.Single(Ok(casts.GetTripCastsToSync()));

            var tracking = new TripTimeTrackingRepository();
            Ok(tracking.Insert(new TripTimeTracking { TripId = trip, TripEventType = TripTimeTrackType.PAUSED, EventTime = Start.Ticks, Duration = 60, ShouldSync = true }));
            Assert.Equal(TripTimeTrackType.PAUSED, Ok(tracking.GetTripTimeTrackingToSync()).Single().TripEventType);
        }

        [Fact]
        public void GearCatalogueAndUserGearAreFoundByTypeBrandAndSnapshot()
        {
            // Catalogue rows take explicit ids, so the category, families, items and properties
            // can reference them.
            Ok(new GearTypeRepository().Insert(new GearTypeRow { Id = (int)GearType.Rod, Name = "Rod" }));
            Ok(new GearCategoryRepository().Insert(new GearCategory { Id = 30, Name = "Spinning", GearTypeId = (long)GearType.Rod }));
            Ok(new BrandRepository().Insert(new[] { new Brand { Id = 1, Name = "Northline" }, new Brand { Id = 2, Name = "Quiet" } }));
            Ok(new GearFamilyRepository().Insert(new[]
            {
                new GearFamily { Id = 10, Name = "Swift 7ft", BrandId = 1, GearTypeId = (int)GearType.Rod, GearCategoryId = 30, ImageUrl = "swift.png" },
                new GearFamily { Id = 11, Name = "Plain", BrandId = 2, GearTypeId = (int)GearType.Rod }
            }));
            Ok(new GearItemRepository().Insert(new GearItem { Id = 100, GearFamilyId = 10, ColorName = "Black", Upc = "0123" }));
            var itemProps = new GearItemPropertyRepository();
            Ok(itemProps.SetPropertyForGearItem(100, "Length", "7"));
            // Setting the same property twice leaves one row holding the later value, as the
            // single 7.5 read back below shows.
            Ok(itemProps.SetPropertyForGearItem(100, "Length", "7.5"));

            // Both brands have a rod family, so both are listed for GearType.Rod.
            Assert.Equal(new[] { "Northline", "Quiet" }, Ok(new BrandRepository().GetAll(GearType.Rod)).Select(b => b.Name).OrderBy(n => n));
            // Only Northline is returned. Its family is the one with a category, an image and an
            // item; Quiet's family has none of these.
            Assert.Equal("Northline", Ok(new BrandRepository().GetAllWithGoodGear()).Single().Name);
            Assert.Equal("Swift 7ft", Ok(new GearFamilyRepository().GetAllItemsForBrand((long)GearType.Rod, 1)).Single().Name);
            Assert.Equal("Swift 7ft", Ok(new GearFamilyRepository().GetAllForCategory(30)).Single().Name);
            Assert.Equal("Black", Ok(new GearItemRepository().GetAllForFamily(10)).Single().ColorName);
            Assert.Equal("7.5", Ok(itemProps.GetPropertiesForGearItem(100)).Single().Value);
            Assert.Equal("Spinning", Ok(new GearCategoryRepository().Get(30)).Name);

            var userGear = new UserGearRepository();
            // Insert returns the local id, which is the key for properties, rigs and snapshot
            // references. ServerId 77 is what GetByServerIds finds.
            var rod = Ok(userGear.Insert(new UserGearRow { GearFamilyId = 10, GearItemId = 100, ServerId = 77, Notes = "favourite", ShouldSync = true }));
            Ok(new UserGearPropertyRepository().SetPropertyForUserGear(rod, "Line", "10lb"));
            var rig = Ok(new UserRigRepository().Insert(new UserRig { UserRodId = rod, Name = "Walleye rig" }));
            Assert.Equal("favourite", Ok(userGear.GetAll((long)GearType.Rod)).Single().Notes);
            Assert.Equal(rod, Ok(userGear.GetByServerIds(new long[] { 77 })).Single().Id);
            // UserHasItem is asked about gear family 10, the family of the rod just saved.
            Assert.True(Ok(userGear.UserHasItem(10)));
            Assert.Equal("10lb", Ok(new UserGearPropertyRepository().GetPropertiesForUserGear(rod)).Single().Value);
            Assert.Equal(new long[] { rig }, Ok(new UserRigRepository().GetIdsForUserRodIds(new long[] { rod })));

            // The gear in use when a catch is logged is kept as a snapshot the catch points to.
            var snapshot = Ok(new UserGearReferenceRepository().SaveUserGearSnapshot(new[] { new UserGearReference { Id = rod, Type = "UserRod" } }));
            var trip = NewTrip("Gear", TripMode.Paddle, ended: true);
            // The catch waypoint stores the snapshot id, which links it to the rod through the
            // snapshot's reference.
            var catchPoint = NewWaypoint(trip, WaypointType.Catch, 5, snapshotId: snapshot);
            Assert.Equal("UserRod", Ok(new UserGearReferenceRepository().GetUserGearSnapshot(snapshot)).Single().Type);
            Assert.Equal(catchPoint, Ok(new WaypointRepository().GetWaypointsWithUserGear("UserRod", rod)).Single().Id);
            // The list overload also finds the waypoint, although the type is given as Rod and not
            // as the UserRod stored in the reference.
            Assert.Equal(catchPoint, Ok(new WaypointRepository().GetWaypointsWithUserGear(new[] { ("Rod", new[] { rod }.AsEnumerable()) })).Single().Id);
        }

        [Fact]
        public void BadgesTournamentsAndParticipantsKeepTheirCatches()
        {
            var trip = NewTrip("Badge", TripMode.OnFoot, ended: true);
            var badges = new UserBadgeRepository();
            var badge = Ok(badges.Insert(new UserBadge { Type = 3, BrandId = 1, TripId = trip, Level = 2, Earned = Start.ToString(), ShouldSync = true }));
            // The second badge is soft-deleted, has no trip and no ShouldSync, so GetAll, the
            // per-trip query and the sync list each return only the first.
            Ok(badges.Insert(new UserBadge { Type = 4, Level = 1, Deleted = Start.Ticks }));
            Assert.Equal(2, Ok(badges.GetAllForTrip(trip)).Single().Level);
            Assert.Single(Ok(badges.GetAll()));
            Assert.Equal(badge, Ok(badges.GetUserBadgesToSync()).Single().Id);

            var tournaments = new TournamentRepository();
            Ok(tournaments.Insert(new[]
            {
                new Tournament { Id = 40, Name = "Spring", TournamentType = TournamentType.CompletionChallenge, RewardsDescription = "A hat", TargetCatchCount = 5, IsActive = true },
                new Tournament { Id = 41, Name = "Other", TournamentType = TournamentType.CompletionChallenge, Deleted = Start.Ticks }
            }));
            Assert.Equal("A hat", Ok(tournaments.Get(40)).RewardsDescription);
            // Unlike the badge listing, lookups by server id and by type both still return the
            // soft-deleted tournament 41.
            Assert.Equal(new[] { 40L, 41L }, Ok(tournaments.GetByServerIds(new long[] { 40, 41 })).Select(t => t.Id).OrderBy(i => i));
            Assert.Equal(new[] { "Other", "Spring" }, Ok(tournaments.GetByType(new[] { TournamentType.CompletionChallenge })).Select(t => t.Name).OrderBy(n => n));

            var first = NewWaypoint(trip, WaypointType.Catch, 1);
            var second = NewWaypoint(trip, WaypointType.Catch, 2);
            var participants = new ParticipantRepository();
            // CatchWaypoints names first twice, but reading back yields it once, so duplicates
            // collapse when stored.
            Ok(participants.Insert(new[] { new Participant { ServerId = 900, TournamentId = 40, CatchWaypoints = new[] { first, first }.ToList(), ShouldSync = true } }.AsEnumerable()));
            var joined = Ok(participants.GetByTournamentId(40));
            Assert.Equal(new[] { first }, joined.CatchWaypoints);

            // Replacing the list on update drops first and stores second in its place.
            joined.CatchWaypoints = new[] { second }.ToList();
            joined.CompletionPercent = 20;
            Ok(participants.Update(joined));
            var updated = Ok(participants.GetByServerIds(new long[] { 900 })).Single();
            Assert.Equal(new[] { second }, updated.CatchWaypoints);
            Assert.Equal(20d, updated.CompletionPercent);
            Assert.Equal(1, Ok(participants.GetAcceptedCount()));

            // Deleting the participant must also clear its ParticipantCatch rows, counted here
            // directly on the table.
            Ok(participants.Delete(updated));
            Assert.Empty(Ok(participants.GetAll()));
            using (var db = RepositoryBase.ZaldevanSQLiteConnection)
                Assert.Equal(0, db.Table<ParticipantCatch>().Count());
        }

        [Fact]
        public void PacksHoldTheirWaypoints()
        {
            var packs = new PackRepository();
            var serverId = Guid.NewGuid();
            // The pack is keyed by a Guid ServerId, which is what GetByServerIds matches.
            var pack = Ok(packs.Insert(new Pack { ServerId = serverId, AuthorId = Guid.NewGuid(), Name = "Spots", CenterLat = 44.5, CenterLon = -93.2 }));
            // A waypoint with no trip, tied to the pack only through the PackWaypoint row inserted
            // next.
            var spot = NewWaypoint(null, WaypointType.Dock, 1);
            Ok(new PackWaypointRepository().Insert(new PackWaypoint { PackId = pack, WaypointId = spot }));

            Assert.Equal("Spots", Ok(packs.GetAll()).Single().Name);
            Assert.Equal(pack, Ok(packs.GetByServerIds(new[] { serverId })).Single().Id);
            Assert.Equal(spot, Ok(new WaypointRepository().GetWaypointsForPack(pack)).Single().Id);
            Assert.Equal(spot, Ok(new WaypointRepository().GetWaypointsForPacks(new[] { pack })).Single().Id);

            // Removing the link rows empties the pack's waypoint list.
            Ok(new PackWaypointRepository().DeleteAllForPackIds(new[] { pack }));
            Assert.Empty(Ok(new WaypointRepository().GetWaypointsForPack(pack)));
        }

        [Fact]
        public void SyncStateListsUnsyncedRowsAndRemembersWhenEachSyncLastRan()
        {
            var trip = NewTrip("Unsynced", TripMode.Paddle, ended: true);
            NewWaypoint(trip, WaypointType.Catch, 1);
            // This path point leaves ShouldSync unset while the weather reading sets it, so only
            // the weather reading joins the trip and waypoint among the unsynced entities.
            Ok(new TripPathRepository().Insert(new TripPathPoint { TripId = trip, Timestamp = Start.Ticks }));
            Ok(new WeatherConditionsRepository().Insert(new WeatherConditions { TripId = trip, Timestamp = Start.Ticks, ShouldSync = true }));

            var store = new LocalDataService();
            var unsynced = Ok(store.GetUnsyncedEntities()).ToArray();
            // Entities come back as their concrete types and are compared by type name, sorted.
            Assert.Equal(new[] { nameof(Trip), nameof(Waypoint), nameof(WeatherConditions) }, unsynced.Select(e => e.GetType().Name).OrderBy(n => n));

            Assert.False(Ok(store.InitialTripSyncCompleted()));
            // A LastSynced value of DateTimeOffset.MinValue still counts as no initial sync; only
            // a real date, as in the next step, completes it.
            Ok(store.SaveSetting("Trip.LastSynced", DateTimeOffset.MinValue.ToString()));
            Assert.False(Ok(store.InitialTripSyncCompleted()));
            Ok(store.SaveSetting("Trip.LastSynced", Start.ToString()));
            Assert.True(Ok(store.InitialTripSyncCompleted()));
            Assert.Equal(Start.ToString(), Ok(store.GetSetting("Trip.LastSynced")));
            // A key that was never saved gives a successful result with a null payload, not a
            // failure.
            Assert.Null(Ok(store.GetSetting("Waypoint.LastSynced")));
            // Gear sync is tracked on its own; saving Trip.LastSynced does not complete it.
            Assert.False(Ok(store.InitialGearSyncCompleted()));
            // A blank key is rejected as a failed result, not as an exception.
            Assert.True(store.SaveSetting(" ", "x").Failure);
        }
    }
}
