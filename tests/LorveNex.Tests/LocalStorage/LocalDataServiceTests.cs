/*
 * Runs the local SQLite store's whole-file operations and its timestamp repairs against the
 * database file at RepositoryBase.DatabaseFilePath. Each test seeds rows through the repositories
 * or raw SQL, calls a LocalDataService routine, then reads the rows back with All. Dates are
 * seeded as DateTime.ToBinary values, and the repairs are expected to turn them into ticks plus an
 * invariant-culture DateTimeOffset string. WeatherUpgradeTests builds the schema only up to
 * version 7, seeds weather the old way, then migrates the rest of the way.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using JalvoTro.Shared;
using Microsoft.Data.Sqlite;
using PelraRio;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Trips;
using Xunit;

namespace LorveNex.Tests.LocalStorage
{
    public class LocalDataServiceTests : StoreTestBase
    {
        /// <summary>
        /// Local kind matters because ToBinary of a local time differs from its Ticks, so a
        /// repaired value can be told apart from one left as it was.
        /// </summary>
        private static readonly DateTime Clock = new DateTime(2022, 8, 14, 5, 45, 10, DateTimeKind.Local);

        /// <summary>
        /// Goes through the UTC-based file time, so the DateTimeOffset carries the machine's offset
        /// at that instant. On UTC+2, Clock gives "08/14/2022 05:45:10 +02:00".
        /// </summary>
        private static string Dto(DateTime local) => DateTimeOffset.FromFileTime(local.ToFileTime()).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The rows are copied into an array before the using block disposes the connection, so no
        /// open connection outlives the call.
        /// </summary>
        private static T[] All<T>() where T : new()
        {
            using var db = RepositoryBase.ZaldevanSQLiteConnection;
            return db.Table<T>().ToArray();
        }

        [Fact]
        public void CorruptFileIsDetectedAndReplacedByANewDatabaseWhileABackupRestoresItsRows()
        {
            var trips = new TripRepository();
            Assert.True(trips.Insert(new Trip { Name = "kept", TripStart = Clock.Ticks }).Success);
            // The copy is taken between the two inserts, so restoring it must bring back "kept"
            // and drop "after backup".
            var backup = File.ReadAllBytes(RepositoryBase.DatabaseFilePath);
            Assert.True(trips.Insert(new Trip { Name = "after backup", TripStart = Clock.Ticks }).Success);

            var store = new LocalDataService();
            Assert.True(store.ReplaceLocalDatabase(backup).Success);
            Assert.Equal(new[] { "kept" }, All<Trip>().Select(t => t.Name));
            Assert.False(LocalDataService.IsDatabaseCorrupt());

            // A row that no longer matches its index entry: the check reports it as a row, not an error.
            using (var db = RepositoryBase.ZaldevanSQLiteConnection)
            {
                // With a table and an index on the same column, the text is stored twice in the
                // file: once in the row and once in the index entry.
                db.Execute("CREATE TABLE Probe (Name TEXT)");
                db.Execute("CREATE INDEX ProbeName ON Probe (Name)");
                db.Execute("INSERT INTO Probe (Name) VALUES (?)", "probe-row");
            }
            var damaged = File.ReadAllBytes(RepositoryBase.DatabaseFilePath);
            // Encoding.ASCII turns each byte into exactly one char, so the string index is also
            // the byte index. Only the first stored copy of "probe-row" is changed, so the row and
            // its index entry no longer agree.
            damaged[Encoding.ASCII.GetString(damaged).IndexOf("probe-row", StringComparison.Ordinal)] = (byte)'P';
            Assert.True(store.ReplaceLocalDatabase(damaged).Success);
            Assert.True(LocalDataService.IsDatabaseCorrupt());

            // These 8192 bytes have no SQLite header at all. ReplaceLocalDatabase still reports
            // success, and it is the corruption check that catches them.
            Assert.True(store.ReplaceLocalDatabase(Encoding.ASCII.GetBytes(new string('x', 8192))).Success);
            Assert.True(LocalDataService.IsDatabaseCorrupt());

            // What the next start (a new process, no pooled connections) does in App.RunMigrations:
            // delete the corrupt file, migrate anew.
            LocalDataService.DeleteLocalDatabase("Corrupted Database");
            // The file must be gone before migrating, or Migrate would open the corrupt file
            // again.
            Assert.False(File.Exists(RepositoryBase.DatabaseFilePath));
            // Pooled connections can still hold the deleted file, so they are dropped before a
            // fresh connection creates the new one.
            SqliteConnection.ClearAllPools();
            Migrate();
            // The new database starts empty but usable, as the insert that follows shows.
            Assert.Empty(All<Trip>());
            Assert.True(trips.Insert(new Trip { Name = "new", TripStart = Clock.Ticks }).Success);
        }

        [Fact]
        public void RepairBrokenTimestampsTurnsBinaryDatesOfWaypointsAndTripsIntoTicks()
        {
            var end = Clock.AddHours(2);
            // LastUpdated starts at 1 so that any bump by the repair shows in the final check.
            Assert.True(new WaypointRepository().Insert(new Waypoint { WaypointType = WaypointType.Catch, Timestamp = Clock.ToBinary(), LastUpdated = 1 }).Success);
            Assert.True(new TripRepository().Insert(new[]
            {
                new Trip { Name = "ended", TripStart = Clock.ToBinary(), TripEnd = end.ToBinary(), LastUpdated = 1 },
                new Trip { Name = "open", TripStart = Clock.ToBinary(), LastUpdated = 1 }
            }).Success);
            // A weather timestamp of 5 is not a binary date and must stay 5. Only its LastUpdated
            // is expected to change.
            Assert.True(new WeatherConditionsRepository().Insert(new WeatherConditions { TripId = 1, Timestamp = 5, LastUpdated = 1 }).Success);

            LocalDataService.RepairBrokenTimestamps();
            LocalDataService.RepairBrokenTimestamps(); // a second pass changes nothing

            var waypoint = All<Waypoint>().Single();
            Assert.Equal((Clock.Ticks, Dto(Clock)), (waypoint.Timestamp, waypoint.TimestampDto));
            var ended = All<Trip>().Single(t => t.Name == "ended");
            Assert.Equal((Clock.Ticks, Dto(Clock), end.Ticks, Dto(end)), (ended.TripStart, ended.TripStartDto, ended.TripEnd.Value, ended.TripEndDto));
            var open = All<Trip>().Single(t => t.Name == "open");
            // A trip with no end keeps a null TripEnd and gets no TripEndDto.
            Assert.Equal((Clock.Ticks, (long?)null, (string)null), (open.TripStart, open.TripEnd, open.TripEndDto));
            var weather = All<WeatherConditions>().Single();
            Assert.Equal(5, weather.Timestamp);
            // All three rows must carry a LastUpdated in UTC ticks from the last five minutes,
            // which means the repair also stamped the weather row.
            Assert.All(new[] { waypoint.LastUpdated, ended.LastUpdated, weather.LastUpdated }, t => Assert.True(t > DateTimeOffset.UtcNow.AddMinutes(-5).Ticks));
        }

        [Fact]
        public void RepairBrokenTimestamps2TurnsBinaryDatesOfPathCastsMethodsAndTimeTrackingIntoTicks()
        {
            // The four tables get instants one minute apart, so any value written to the wrong row
            // would fail its own check.
            Assert.True(new TripPathRepository().Insert(new TripPathPoint { TripId = 1, Timestamp = Clock.ToBinary() }).Success);
            Assert.True(new TripCastRepository().Insert(new TripCast { TripId = 1, Timestamp = Clock.AddMinutes(1).ToBinary() }).Success);
            Assert.True(new TripMethodRepository().Insert(new TripMethod { TripId = 1, MethodId = 2, Timestamp = Clock.AddMinutes(2).ToBinary() }).Success);
            Assert.True(new TripTimeTrackingRepository().Insert(new TripTimeTracking { TripId = 1, EventTime = Clock.AddMinutes(3).ToBinary() }).Success);

            LocalDataService.RepairBrokenTimestamps2();

            var point = All<TripPathPoint>().Single();
            var cast = All<TripCast>().Single();
            var method = All<TripMethod>().Single();
            var tracking = All<TripTimeTracking>().Single();
            Assert.Equal((Clock.Ticks, Dto(Clock)), (point.Timestamp, point.TimestampDto));
            Assert.Equal((Clock.AddMinutes(1).Ticks, Dto(Clock.AddMinutes(1))), (cast.Timestamp, cast.TimestampDto));
            Assert.Equal((Clock.AddMinutes(2).Ticks, Dto(Clock.AddMinutes(2))), (method.Timestamp, method.TimestampDto));
            Assert.Equal((Clock.AddMinutes(3).Ticks, Dto(Clock.AddMinutes(3))), (tracking.EventTime, tracking.EventTimeDto));
            // The repair also fills LastUpdatedDto, which the insert left unset.
            Assert.NotNull(point.LastUpdatedDto);
        }
    }

    public class WeatherUpgradeTests : StoreTestBase
    {
        /// <summary>
        /// Skips the base class's migration so the test can choose the schema version itself.
        /// </summary>
        public WeatherUpgradeTests() : base(migrate: false) { }

        [Fact]
        public void UpgradeMovesWeatherOntoItsTripAndTheRepairGivesItTheTripsOffset()
        {
            // Version 7 is the schema before weather rows carry their own TripId.
            Migrate(version: 7);
            // The -06:00 offset is fixed and independent of the machine's zone, so the expected
            // strings show that the repair takes the trip's offset from TripStartDto. The
            // 40-minute reading becomes "07/02/2021 05:40:00 -06:00".
            var start = new DateTimeOffset(2021, 7, 2, 5, 0, 0, TimeSpan.FromHours(-6));
            var tripId = new TripRepository().Insert(new Trip { Name = "old", TripStart = start.Ticks, TripStartDto = start.ToString(CultureInfo.InvariantCulture) }).Payload;
            var readAt = start.AddMinutes(40).Ticks;
            var caughtAt = start.AddMinutes(75).Ticks;
            using (var db = RepositoryBase.ZaldevanSQLiteConnection)
            {
                // Three weather rows are inserted, but only row 1 (through TripConditions) and row
                // 2 (through the waypoint) are linked to the trip. Row 3 is linked to nothing.
                foreach (var id in new[] { 1, 2, 3 })
                    db.Execute("INSERT INTO WeatherConditions (Id, ShouldSync, DidFailToSync, LastUpdated, AirTemp) VALUES (?, 0, 0, 0, ?)", id, 10 + id);
                db.Execute("INSERT INTO TripConditions (TripId, WeatherConditionsId, Timestamp) VALUES (?, 1, ?)", tripId, readAt);
                db.Insert(new Waypoint { TripId = tripId, WeatherConditionId = 2, WaypointType = WaypointType.Catch, Timestamp = caughtAt });
            }

            // Brings the schema from version 7 to the latest, running the weather upgrade.
            Migrate();

            var weather = All().OrderBy(w => w.Id).ToArray();
            // Only the two linked rows remain, each with the trip's id and the timestamp of the
            // record that linked it. The unlinked row 3 is gone.
            Assert.Equal(new[] { (1, tripId, readAt), (2, tripId, caughtAt) }, weather.Select(w => (w.Id, w.TripId, w.Timestamp)));
            // The upgrade leaves TimestampDto empty, which is the gap the repair below fills.
            Assert.All(weather, w => Assert.Null(w.TimestampDto));

            LocalDataService.RepairBrokenWeatherTimestampsIfNeeded();

            Assert.Equal(new[] { start.AddMinutes(40), start.AddMinutes(75) }.Select(d => d.ToString(CultureInfo.InvariantCulture)),
                         All().OrderBy(w => w.Id).Select(w => w.TimestampDto));
        }

        /// <summary>
        /// Reads only WeatherConditions, separately from the generic helper in the class above.
        /// </summary>
        private static WeatherConditions[] All()
        {
            using var db = RepositoryBase.ZaldevanSQLiteConnection;
            return db.Table<WeatherConditions>().ToArray();
        }
    }
}
