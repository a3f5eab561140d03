/*
 * Runs static maintenance and instance queries against the local SQLite database. Nearly every
 * method holds AccessLock while it opens a connection from ZaldevanSQLiteConnection, and most time
 * their work with LoggingStopwatch. The timestamp repair routines load whole tables inside one
 * transaction, turn DateTime binary values into plain ticks plus an invariant-culture
 * DateTimeOffset string, stamp LastUpdated with the current UTC time, and write the rows back with
 * UpdateAll. Settings are stored as key/value rows. The initial-sync checks read
 * "<Type>.LastSynced" settings through GetSetting and treat a missing value or a minimum date as
 * not yet synced. Instance methods turn exceptions into failed ServiceResults.
 */
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.LocalStorage.Repository;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PelraRio.LocalStorage
{
    public class LocalDataService : RepositoryBase
    {
        public static bool ShouldRepairBrokenTimestamps { get; set; }
        public static bool ShouldRepairBrokenTimestamps2 { get; set; }

        /// <summary>
        /// Fills in TimestampDto for weather rows that lack one. The ticks already in Timestamp are
        /// kept, and the offset is taken from the TripStartDto string of the row's trip.
        /// </summary>
        public static void RepairBrokenWeatherTimestampsIfNeeded()
        {
            try
            {
                using (var stopwatch = new LoggingStopwatch("LocalDataService.RepairBrokenWeatherTimestampsIfNeeded", TimeSpan.FromMilliseconds(50)))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            db.BeginTransaction();

                            var now = DateTimeOffset.UtcNow;

                            // Only rows whose TimestampDto is null are selected, so rows that are
                            // already filled are never rewritten and a run with no broken rows
                            // updates nothing.
                            var brokenWeather = db.Table<WeatherConditions>().Where(wc => wc.TimestampDto == null).ToArray();

                            var tripIds = brokenWeather.Select(w => w.TripId).Distinct().ToArray();

                            // If a weather row points at a trip id with no Trip row, the
                            // trips[...] lookup below throws KeyNotFoundException, Commit is never
                            // reached, and the catch only logs.
                            var trips = db.Table<Trip>().Where(t => tripIds.Contains(t.Id)).ToDictionary(t => t.Id, t => t.TripStartDto);

                            foreach (var bw in brokenWeather)
                            {
                                // The stored ticks are read as clock time in the trip's offset.
                                // For example, a TripStartDto ending in "-05:00" gives an offset
                                // of -5 hours. A TripStartDto that fails to parse gives offset
                                // zero.
                                bw.TimestampDto = bw.Timestamp.ToDtoWithOffsetFromDto(trips[bw.TripId]).ToString(CultureInfo.InvariantCulture);
                            }

                            db.UpdateAll(brokenWeather);

                            db.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Exception in RepairBrokenWeatherTimestampsIfNeeded method.");
            }
        }

        /// <summary>
        /// Reports true when the database should be treated as corrupt, and that includes any
        /// failure to run the check at all.
        /// </summary>
        public static bool IsDatabaseCorrupt()
        {
            try
            {
                using (var stopwatch = new LoggingStopwatch("LocalDataService.IsDatabaseCorrupt", TimeSpan.FromMilliseconds(50)))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            // this is a preemptive check from problems later on.
                            return db.CreateCommand("PRAGMA integrity_check").ExecuteScalar<string>() != "ok";
                        }
                    }
                }
            }
            catch (SQLiteException s)
            {
                // A Corrupt result code returns true without logging; any other SQLite error is
                // logged and still reported as corrupt.
                if (s.Result == SQLite.SQLite3.Result.Corrupt)
                {
                    return true;
                }
                else
                {
                    LoggingService.LogException(s, "failed to check for sqlite corruption");
                    return true;
                }
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "failed to check for sqlite corruption");
                return true;
            }
        }

        /// <summary>
        /// Logs the reason only when a file existed and was deleted; if no file exists, nothing
        /// happens.
        /// </summary>
        public static void DeleteLocalDatabase(string reason)
        {
            if (File.Exists(DatabaseFilePath))
            {
                File.Delete(DatabaseFilePath);
                LoggingService.LogEvent(reason);
            }
        }

        /// <summary>
        /// VACUUM rebuilds the database file to reclaim free pages; any failure is logged and
        /// swallowed.
        /// </summary>
        public static void Vacuum()
        {
            try
            {
                using (var stopwatch = new LoggingStopwatch("Database Vacuum", TimeSpan.FromMilliseconds(50)))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            db.Execute("vacuum");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Exception when vaccuuming local database.");
            }
        }

        /// <summary>
        /// Assumes Timestamp, TripStart and TripEnd hold DateTime.ToBinary values and converts them
        /// to ticks plus a DTO string. Waypoints, trips and weather rows all commit in one
        /// transaction.
        /// </summary>
        public static void RepairBrokenTimestamps()
        {
            try
            {
                using (var stopwatch = new LoggingStopwatch("LocalDataService.RepairBrokenTimestamps", TimeSpan.FromMilliseconds(50)))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            db.BeginTransaction();

                            var now = DateTimeOffset.UtcNow;

                            var waypoints = db.Table<Waypoint>().ToArray();
                            foreach (var waypoint in waypoints)
                            {
                                // FromBinary decodes the DateTimeKind bits packed into the long;
                                // values stored with Local kind are converted to the current local
                                // time zone.
                                var d = DateTime.FromBinary(waypoint.Timestamp);
                                // ToFileTime converts to UTC and FromFileTime returns that instant
                                // at the device's current local offset. For example, 14:00 UTC on
                                // a device at +02:00 is written as 16:00 +02:00.
                                waypoint.TimestampDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);
                                // The ticks kept are those of the decoded DateTime in its own
                                // kind, so Utc-kind values keep UTC clock ticks.
                                waypoint.Timestamp = d.Ticks;
                                waypoint.LastUpdated = now.Ticks;
                                // ToStringWithMs keeps milliseconds ("MM/dd/yy H:mm:ss.fff zzz"),
                                // whereas the invariant ToString used for timestamps drops
                                // fractional seconds.
                                waypoint.LastUpdatedDto = now.ToStringWithMs();
                            }

                            db.UpdateAll(waypoints);

                            var trips = db.Table<Trip>().ToArray();
                            foreach (var trip in trips)
                            {
                                var d = DateTime.FromBinary(trip.TripStart);
                                trip.TripStart = d.Ticks;
                                trip.TripStartDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);

                                // A null TripEnd stays null in both TripEnd and TripEndDto.
                                DateTime? tripEnd = trip.TripEnd == null ? (DateTime?)null : DateTime.FromBinary(trip.TripEnd.Value);
                                trip.TripEnd = tripEnd?.Ticks;
                                trip.TripEndDto = tripEnd == null ? null : DateTimeOffset.FromFileTime(tripEnd.Value.ToFileTime()).ToString(CultureInfo.InvariantCulture);

                                trip.LastUpdated = now.Ticks;
                                trip.LastUpdatedDto = now.ToStringWithMs();
                            }

                            db.UpdateAll(trips);

                            // Weather rows keep their timestamps; only their LastUpdated fields
                            // are refreshed.
                            var weatherConditions = db.Table<WeatherConditions>().ToArray();
                            foreach (var wc in weatherConditions)
                            {
                                wc.LastUpdated = now.Ticks;
                                wc.LastUpdatedDto = now.ToStringWithMs();
                            }

                            db.UpdateAll(weatherConditions);

                            // An exception anywhere above skips this Commit, and the catch below
                            // only logs it.
                            db.Commit();
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Exception in RepairBrokenTimestamps method.");
            }
        }

        /// <summary>
        /// Applies the same binary-to-ticks conversion to trip path points, casts, methods and time
        /// tracking in one transaction, without a LoggingStopwatch.
        /// </summary>
        public static void RepairBrokenTimestamps2()
        {
            try
            {
                using (AccessLock.Lock())
                {
                    using var db = ZaldevanSQLiteConnection;

                    db.BeginTransaction();

                    var now = DateTimeOffset.UtcNow;

                    var tripPathPoints = db.Table<TripPathPoint>().ToArray();
                    foreach (var point in tripPathPoints)
                    {
                        var d = DateTime.FromBinary(point.Timestamp);
                        point.TimestampDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);
                        point.Timestamp = d.Ticks;
                        point.LastUpdated = now.Ticks;
                        point.LastUpdatedDto = now.ToStringWithMs();
                    }

                    db.UpdateAll(tripPathPoints);

                    var tripCasts = db.Table<TripCast>().ToArray();
                    foreach (var casting in tripCasts)
                    {
                        var d = DateTime.FromBinary(casting.Timestamp);
                        casting.TimestampDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);
                        casting.Timestamp = d.Ticks;
                        casting.LastUpdated = now.Ticks;
                        casting.LastUpdatedDto = now.ToStringWithMs();
                    }

                    db.UpdateAll(tripCasts);

                    var tripMethods = db.Table<TripMethod>().ToArray();
                    foreach (var method in tripMethods)
                    {
                        var d = DateTime.FromBinary(method.Timestamp);
                        method.TimestampDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);
                        method.Timestamp = d.Ticks;
                        method.LastUpdated = now.Ticks;
                        method.LastUpdatedDto = now.ToStringWithMs();
                    }

                    db.UpdateAll(tripMethods);

                    var tripTimeTrackings = db.Table<TripTimeTracking>().ToArray();
                    foreach (var tt in tripTimeTrackings)
                    {
                        // Time tracking rows keep their time in EventTime and EventTimeDto instead
                        // of Timestamp.
                        var d = DateTime.FromBinary(tt.EventTime);
                        tt.EventTimeDto = DateTimeOffset.FromFileTime(d.ToFileTime()).ToString(CultureInfo.InvariantCulture);
                        tt.EventTime = d.Ticks;
                        tt.LastUpdated = now.Ticks;
                        tt.LastUpdatedDto = now.ToStringWithMs();
                    }

                    db.UpdateAll(tripTimeTrackings);

                    db.Commit();
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "Exception in RepairBrokenTimestamps2 method.");
            }
        }

        /// <summary>
        /// Collects every row flagged ShouldSync = 1 from all tables whose model is a concrete
        /// class implementing ISupportsSync&lt;long&gt;. Rows of different types are returned
        /// together in one list.
        /// </summary>
        public ServiceResult<IEnumerable<ISupportsSync<long>>> GetUnsyncedEntities()
        {
            try
            {
                using (var stopwatch = new LoggingStopwatch("LocalDataService.GetUnsyncedEntities", _maxAllowedTime))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            // The model types are found by reflection over the assembly that
                            // defines Waypoint, and the scan is repeated on every call.
                            var assembly = typeof(Waypoint).GetTypeInfo().Assembly;

                            var typesWithSyncInterface = assembly.GetTypes().Where(t => typeof(ISupportsSync<long>).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract).ToList();

                            var unsynced = new List<ISupportsSync<long>>();

                            foreach (var typeWithSyncInterface in typesWithSyncInterface)
                            {
                                // GetMapping derives the table name from the model type, so the
                                // SQL is built only from mapped table names.
                                var mapping = db.GetMapping(typeWithSyncInterface);
                                // Query with a mapping materialises rows as instances of that
                                // model type, which is what lets Cast succeed.
                                unsynced.AddRange(db.Query(mapping, "select * from " + mapping.TableName + " where ShouldSync = 1").Cast<ISupportsSync<long>>());
                            }

                            return ServiceResult<IEnumerable<ISupportsSync<long>>>.IsSuccess(unsynced);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on any one table fails the whole call; no partial list is returned.
                return ServiceResult<IEnumerable<ISupportsSync<long>>>.IsFailure(HandleException(ex));
            }
        }

        /// <summary>
        /// Inserts the setting when the key is new, otherwise overwrites its value.
        /// </summary>
        public ServiceResult SaveSetting(string key, string value)
        {
            try
            {
                // Because this throws inside the try, a blank key comes back as a failed result
                // rather than an exception.
                if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException("key must not be empty", nameof(key));

                using (var stopwatch = new LoggingStopwatch("LocalDataService.SaveSetting", _maxAllowedTime))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            // SingleOrDefault throws if two rows share the key, which also ends as
                            // a failed result.
                            var existingSetting = db.Table<Setting>().SingleOrDefault(c => c.Key == key);
                            if (existingSetting == null)
                            {
                                var setting = new Setting { Key = key, Value = value };
                                db.Insert(setting);
                            }
                            else
                            {
                                existingSetting.Value = value;
                                db.Update(existingSetting);
                            }
                            return ServiceResult.IsSuccess();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ServiceResult.IsFailure(HandleException(ex));
            }
        }

        /// <summary>
        /// A missing key is a success with a null payload, which callers must tell apart from a
        /// failure.
        /// </summary>
        public ServiceResult<string> GetSetting(string key)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException("key must not be empty", nameof(key));

                using (var stopwatch = new LoggingStopwatch("LocalDataService.GetSetting", _maxAllowedTime))
                {
                    using (AccessLock.Lock())
                    {
                        using var db = ZaldevanSQLiteConnection;

                        using (stopwatch.WorkingTime)
                        {
                            var existingSetting = db.Table<Setting>().SingleOrDefault(c => c.Key == key);
                            if (existingSetting == null) return ServiceResult<string>.IsSuccess(null);
                            return ServiceResult<string>.IsSuccess(existingSetting.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ServiceResult<string>.IsFailure(HandleException(ex));
            }
        }

        /// <summary>
        /// This will overwrite the entire database file with the data given. Please make sure you want to overwrite it!
        /// </summary>
        /// <param name="newData"></param>
        /// <returns></returns>
        public ServiceResult ReplaceLocalDatabase(byte[] newData)
        {
            // Writing under AccessLock means no locked operation holds a connection while the file
            // is replaced. Errors return only the exception message, without HandleException.
            try
            {
                using (AccessLock.Lock())
                {
                    File.WriteAllBytes(DatabaseFilePath, newData);
                }
                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                return ServiceResult.IsFailure(ex.Message);
            }
        }

        /// <summary>
        /// The key list is computed on first use and then reused for the lifetime of this instance.
        /// </summary>
        private Lazy<List<string>> GearSyncKeys = new Lazy<List<string>>(() => GetGearSyncKeys());


        /// <summary>
        /// Builds "&lt;TypeName&gt;.LastSynced" setting keys for concrete gear models deriving
        /// BaseSupportsSyncDown and user-gear models deriving BaseSupportsFullSync&lt;long&gt;. For
        /// example, a qualifying class named X yields "X.LastSynced".
        /// </summary>
        private static List<string> GetGearSyncKeys()
        {
            var allGearModels = typeof(GearFamily).Assembly.GetTypes().Where(t => t.IsClass && typeof(BaseSupportsSyncDown).IsAssignableFrom(t) && t.Namespace == "PelraRio.LocalStorage.Models.Gear" && !t.IsAbstract);
            var allUserGearModels = typeof(UserGear).Assembly.GetTypes().Where(t => t.IsClass && typeof(BaseSupportsFullSync<long>).IsAssignableFrom(t) && t.Namespace == "PelraRio.LocalStorage.Models.UserGear" && !t.IsAbstract);
            return allGearModels.Concat(allUserGearModels).Select(t => $"{t.Name}.LastSynced").ToList();
        }

        /// <summary>
        /// Returns the first failed or false result. It is true only when every gear key reports
        /// synced, and also true when the key list is empty.
        /// </summary>
        public ServiceResult<bool> InitialGearSyncCompleted()
        {
            foreach (var key in GearSyncKeys.Value)
            {
                var result = InitialSyncCompleted(key);
                if (result.Failure || result.Payload == false)
                    return result;
            }

            return ServiceResult<bool>.IsSuccess(true);
        }

        public ServiceResult<bool> InitialTripSyncCompleted() => InitialSyncCompleted("Trip.LastSynced");

        /// <summary>
        /// Checks UserBadge, Trip, Waypoint and Participant in that order and stops at the first
        /// failure or false.
        /// </summary>
        public ServiceResult<bool> InitialProfileDataSyncCompleted()
        {
            var r = InitialSyncCompleted("UserBadge.LastSynced");
            if (r.Failure || r.Payload == false) return r;

            r = InitialTripSyncCompleted();
            if (r.Failure || r.Payload == false) return r;

            r = InitialSyncCompleted("Waypoint.LastSynced");
            if (r.Failure || r.Payload == false) return r;

            r = InitialSyncCompleted("Participant.LastSynced");
            if (r.Failure || r.Payload == false) return r;


            return ServiceResult<bool>.IsSuccess(true);
        }

        /// <summary>
        /// True only when both the Tournament and Participant keys report synced.
        /// </summary>
        public ServiceResult<bool> InitialChallengeSyncCompleted()
        {
            var r = InitialSyncCompleted("Tournament.LastSynced");
            if (r.Failure || r.Payload == false) return r;

            return InitialSyncCompleted("Participant.LastSynced");
        }

        /// <summary>
        /// A missing setting, or a value that parses to DateTimeOffset.MinValue, means not synced.
        /// Any other value, including an unparsable string such as "abc", counts as synced.
        /// </summary>
        private ServiceResult<bool> InitialSyncCompleted(string lastSyncKey)
        {
            var lastSynced = GetSetting(lastSyncKey);
            if (lastSynced.Success)
            {
                var lastSyncedValue = lastSynced.Payload;
                if (lastSyncedValue == null || DateTimeOffset.TryParse(lastSyncedValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lastSyncedDate) && lastSyncedDate == DateTimeOffset.MinValue)
                {
                    return ServiceResult<bool>.IsSuccess(false);
                }
            }
            else if (lastSynced.Failure)
            {
                // A failed setting read is passed on as failure with its message, not as false.
                return ServiceResult<bool>.IsFailure(lastSynced.FailureMessage);
            }

            return ServiceResult<bool>.IsSuccess(true);
        }
    }
}
