/*
 * Reads waypoint rows from the local SQLite store and returns them as ServiceResult values built
 * by the inherited Query, GetItem and Count helpers; lookups cover single rows, trips, packs,
 * gear, sync state and catch statistics. The drawing queries select a fixed column subset and
 * return the rows as IWaypointForDrawing arrays. Most queries skip soft-deleted rows, meaning
 * those whose Deleted column is not null. Some methods post-process the payload in memory, for
 * example to summarise sync flags, build media descriptors or bucket catches by month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using JalvoTro.Shared;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using Nito.AsyncEx;
using SQLite;

namespace PelraRio.LocalStorage.Repository
{
    public class WaypointRepository : SyncRepository<Waypoint, long>
    {
        /// <summary>
        /// Columns loaded for drawing; Waypoint fields outside this list keep their default values
        /// on the mapped objects.
        /// </summary>
        private const string _waypointForDrawingColumns = "Id, TripId, Latitude, Longitude, Pinned, WaypointTypeId, Deleted, PhotoFileName, TimestampDto, OwnerId";
        /// <summary>
        /// The same columns qualified with the table name, so that Id is unambiguous when joined
        /// with PackWaypoints.
        /// </summary>
        private const string _waypointForDrawingColumnsForJoin = "Waypoints.Id, Waypoints.TripId, Waypoints.Latitude, Waypoints.Longitude, Waypoints.Pinned, Waypoints.WaypointTypeId, Waypoints.Deleted, Waypoints.PhotoFileName, Waypoints.TimestampDto, Waypoints.OwnerId";
        public ServiceResult<Waypoint[]> GetWaypoints(IEnumerable<int> waypointIds)
        {
            // The ids are written into the SQL as a comma-separated list, so ids 3 and 7 give "in
            // (3,7)".
            var query = $"select * from waypoints where id in ({String.Join(",", waypointIds)})";
            return Query(db => db.Query<Waypoint>(query).SafeToArray());
        }

        public ServiceResult<Waypoint[]> GetWaypointsToSync()
        {
            return Query(db => db.Table<Waypoint>().Where(w => w.ShouldSync).ToArray());
        }

        public ServiceResult<Waypoint> GetWaypoint(int waypointId)
        {
            // First throws when no row has the id, so the lambda yields a waypoint only when that
            // id exists.
            return GetItem(db => db.Table<Waypoint>().First(w => w.Id == waypointId));
        }

        public ServiceResult<Waypoint[]> GetWaypointsByServerIds(IEnumerable<long> serverIds)
        {
            return Query(db =>
                        {
                            // Materialising the ids once avoids re-enumerating the caller's
                            // sequence for every row checked by Contains.
                            var sids = serverIds.SafeToArray();
                            // Only the null check goes to the table query; the id match runs in
                            // memory after ToArray. GetValueOrDefault cannot hit a null here
                            // because those rows were already dropped.
                            return db.Table<Waypoint>().Where(w => w.ServerId != null).ToArray().Where(w => sids.Contains(w.ServerId.GetValueOrDefault())).ToArray();
                        }
            );
        }

        public ServiceResult<IWaypointForDrawing[]> GetPinnedWaypoints(string userId)
        {
            // The owner id is bound through the ? parameter, while the excluded type ids are
            // written in as enum integers. Pinned=1 matches a boolean stored as an integer.
            var query = $"SELECT {_waypointForDrawingColumns} FROM Waypoints WHERE Deleted IS NULL AND WaypointTypeId<>{(int)WaypointType.Boat} AND WaypointTypeId<>{(int)WaypointType.GearChange} AND Pinned=1 AND OwnerId=?";
            return
                Query(db =>
                    {
                        return
                            db
                                .Query<Waypoint>(query, userId)
                                .ToArray();
                    })
                    .Cast<Waypoint[], IWaypointForDrawing[]>();
        }

        public ServiceResult<IWaypointForDrawing[]> GetWaypointForDrawing(long tripId)
        {
            return Query(db =>
                         {
                             var query = $"SELECT {_waypointForDrawingColumns} FROM Waypoints WHERE TripId={tripId} AND Deleted IS NULL";
                             return db.Query<Waypoint>(query).SafeToArray();
                         }).Cast<Waypoint[], IWaypointForDrawing[]>();
        }

        public ServiceResult<IWaypointForDrawing[]> GetWaypointsForPack(int packId)
        {
            // The join runs through the PackWaypoints link table, so a waypoint is returned once
            // for each link row matching the pack.
            var query = $"SELECT {_waypointForDrawingColumnsForJoin} FROM Waypoints INNER JOIN PackWaypoints ON Waypoints.Id = PackWaypoints.WaypointId WHERE PackWaypoints.PackId={packId}";
            return Query(db => db.Query<Waypoint>(query).SafeToArray()).Cast<Waypoint[], IWaypointForDrawing[]>();
        }

        public ServiceResult<IWaypointForDrawing[]> GetWaypointsForPacks(IEnumerable<int> packIds)
        {
            // A null or empty id list returns an empty success without touching the database.
            if (packIds == null || !packIds.Any())
            {
                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(Array.Empty<IWaypointForDrawing>() );
            }

            var query = $"SELECT {_waypointForDrawingColumnsForJoin} FROM Waypoints INNER JOIN PackWaypoints ON Waypoints.Id = PackWaypoints.WaypointId WHERE PackWaypoints.PackId in ({String.Join(",", packIds)})";
            return Query(db => db.Query<Waypoint>(query).SafeToArray()).Cast<Waypoint[], IWaypointForDrawing[]>();
        }

        public ServiceResult<IWaypointForDrawing[]> GetFilteredWaypoints(long? excludeTripId, IEnumerable<WaypointType> filter, string userId)
        {
            // An empty filter means no type is allowed, so an empty success is returned without a
            // query; the filter must not be null.
            if (!filter.Any())
            {
                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(Array.Empty<Waypoint>());
            }

            var serviceResult =
                Query(db =>
                      {
                          var query = $@"SELECT {_waypointForDrawingColumns} FROM Waypoints WHERE Deleted IS NULL";
                          var args = new List<object>();
                          if(excludeTripId.HasValue)
                          {
                              query += $" AND TripId<>{excludeTripId.Value}";
                          }
                          // A blank userId leaves out the owner condition, so waypoints of every
                          // owner are included.
                          if(!String.IsNullOrWhiteSpace(userId))
                          {
                              query += @" AND OwnerId = ?";
                              args.Add(userId);
                          }
                          var possibleTypes = Enum.GetValues(typeof(WaypointType)).Cast<WaypointType>().ToArray();
                          var typeCount = filter.Count();
                          // If the filter has as many entries as WaypointType has values, no type
                          // clause is added and every type passes.
                          if(typeCount < possibleTypes.Length)
                          {
                              query += " AND (";
                              // Entries that are not defined WaypointType values are dropped, so a
                              // filter of FishCaught and Boat adds "AND (WaypointTypeId=a OR
                              // WaypointTypeId=b)" with their enum integers.
                              query += String.Join(" OR ", filter.Where(t => possibleTypes.Contains(t)).Select(t => $"WaypointTypeId={(int)t}"));
                              query += ")";
                          }
                          // args holds userId only when the owner condition added its ?, which
                          // keeps the parameters matched to the placeholders.
                          return db.Query<Waypoint>(query, args.ToArray()).SafeToArray();
                      });
            return serviceResult.Cast<Waypoint[], IWaypointForDrawing[]>();
        }

        public ServiceResult<Waypoint[]> GetWaypointsByType(WaypointType type)
        {
            return
                Query(db =>
                      {
                          var query = $@"SELECT * FROM Waypoints WHERE Deleted IS NULL and WaypointTypeId={(int)type}";
                          return db.Query<Waypoint>(query).SafeToArray();
                      });
        }

        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            // Only the two flag columns are loaded, since the summary needs nothing else.
            var waypointQuery = $"SELECT ShouldSync, DidFailToSync FROM Waypoints WHERE TripId={tripId}";
            var waypointRes = Query(db => db.Query<Waypoint>(waypointQuery).SafeToArray());

            if(waypointRes.Failure)
            {
                return ServiceResult<TripItemsSyncStatus>.IsFailure(waypointRes.FailureMessage);
            }

            var waypoints = waypointRes.Payload;

            // The first argument is true when no waypoint still needs syncing, and the second is
            // true when any waypoint failed to sync. A trip with no waypoints yields true and
            // false.
            var result = new TripItemsSyncStatus(
                !waypoints.Any(t => t.ShouldSync),
                waypoints.Any(t => t.DidFailToSync));

            return ServiceResult<TripItemsSyncStatus>.IsSuccess(result);
        }

        public ServiceResult<MediaDescriptor[]> GetMediaNames()
        {
            // The SQL already removes null and empty file names.
            var waypointRes = Query(db => db.Query<Waypoint>("SELECT OwnerId, PhotoFileName FROM Waypoints WHERE Deleted IS NULL AND PhotoFileName IS NOT NULL AND PhotoFileName <> ''").ToArray());
            if(waypointRes.Failure) return ServiceResult<MediaDescriptor[]>.IsFailure(waypointRes.FailureMessage);
            // Rows with a blank owner or file name are also skipped. Each remaining OwnerId must
            // parse as a Guid, otherwise Guid.Parse throws a FormatException.
            return ServiceResult<MediaDescriptor[]>.IsSuccess(waypointRes.Payload.Where(w => !String.IsNullOrWhiteSpace(w.OwnerId) && !String.IsNullOrWhiteSpace(w.PhotoFileName)).Select(w => new MediaDescriptor(Guid.Parse(w.OwnerId),w.PhotoFileName)).ToArray());
        }

        public ServiceResult<int> GetCatchCountForTrip(long tripId)
        {
            return Count(db =>
                         {
                             return db.Table<Waypoint>().Count(wp => wp.Deleted == null && wp.WaypointType == WaypointType.FishCaught && wp.TripId == tripId);
                         });
        }
        public ServiceResult<int> GetGearChangeCountForTrip(long tripId)
        {
            return Count(db =>
                         {
                             return db.Table<Waypoint>().Count(wp => wp.Deleted == null && wp.WaypointType == WaypointType.UserGearChange && wp.TripId == tripId);
                         });
        }
        public ServiceResult<int> GetWaypointCountForTrip(long tripId)
        {
            return Count(db =>
                         {
                             // Counts every type except Boat, GearChange and FishCaught, so
                             // UserGearChange waypoints are included in this count.
                             return db.Table<Waypoint>().Count(wp => wp.Deleted == null && wp.WaypointType != WaypointType.Boat && wp.WaypointType != WaypointType.GearChange && wp.WaypointType != WaypointType.FishCaught && wp.TripId == tripId);
                         });
        }

        public ServiceResult<int> GetCatchCount()
        {
            return Count(db =>
                         {
                             return db.Table<Waypoint>().Count(wp => wp.Deleted == null && wp.WaypointType == WaypointType.FishCaught);
                         });
        }

        public ServiceResult<Waypoint[]> GetWaypoints(long tripId)
        {
            // Unlike the counting methods, this includes soft-deleted waypoints.
            return Query(db => db.Table<Waypoint>().Where(w => w.TripId == tripId).ToArray());
        }

        public ServiceResult<Waypoint[]> GetWaypoints(long tripId, WaypointType waypointType)
        {
            return Query(db => db.Table<Waypoint>().Where(w => w.TripId == tripId && w.WaypointType == waypointType).ToArray());
        }

        public ServiceResult<Waypoint[]> GetWaypointsWithUserGear(string userGearType, int userGearId)
        {
            // The subquery finds the snapshot ids for the gear reference with this Id, and the
            // Type is bound through the ? parameter.
            var usgQuery = $"SELECT UserGearSnapshotId FROM UserGearReferences WHERE Id={userGearId} AND Type=?";
            var waypointsQuery = $"SELECT Waypoints.* FROM Waypoints WHERE Waypoints.Deleted IS NULL AND Waypoints.UserGearSnapshotId IN ({usgQuery})";

            return Query(db => db.Query<Waypoint>(waypointsQuery, userGearType).SafeToArray());

        }

        public ServiceResult<Waypoint[]> GetWaypointsWithUserGear(IEnumerable<(string type,IEnumerable<int> ids)> userGear)
        {
            // Builds one "Type=? AND Id IN (...)" clause per entry and joins them with OR. For
            // example, ("Rod", [1,2]) and ("Reel", [4]) give "Type=? AND Id IN (1,2) OR Type=? AND
            // Id IN (4)". Because AND binds tighter than OR in SQL, each type stays paired with
            // its own ids.
            var gearRestrictions = String.Join(" OR ",
                                               userGear.Select(i =>
                                                                   $"Type=? AND Id IN ({String.Join(",",i.ids)})"));
            // There is one parameter per clause, in the same order, with "User" prefixed to the
            // type, so the example binds "UserRod" and "UserReel".
            var gearTypes = userGear.Select(i => (object)$"User{i.type}").ToArray();
            var usgQuery = $"SELECT UserGearSnapshotId FROM UserGearReferences WHERE {gearRestrictions}";
            var waypointQuery = $"SELECT Waypoints.* FROM Waypoints WHERE Waypoints.Deleted IS NULL AND Waypoints.UserGearSnapshotId IN ({usgQuery}) ORDER BY Timestamp";

            // MoreLinq's DistinctBy keeps the first row for each Id, so the Timestamp ordering
            // from the SQL is preserved.
            return Query(db =>
                             db
                                 .Query<Waypoint>(waypointQuery, gearTypes)?.DistinctBy(w => w.Id)?.SafeToArray());
        }

        public ServiceResult<Waypoint[]> GetWaypointsWithAnyGear()
        {
            var waypointQuery = "SELECT * FROM Waypoints WHERE Deleted IS NULL AND UserGearSnapshotId IS NOT NULL ORDER BY Timestamp";

            return Query(db => db.Query<Waypoint>(waypointQuery).SafeToArray());
        }

        public ServiceResult<Waypoint[]> GetCatchesInTimespan(long startTicks, long endTicks)
        {
            // The range is half-open, from startTicks inclusive to endTicks exclusive, so adjacent
            // spans never count a catch twice.
            var query = "select * from Waypoints where Deleted is null and " +
                        $"WaypointTypeId={(int)WaypointType.FishCaught} and " +
                        $"Timestamp >= {startTicks} and " +
                        $"Timestamp < {endTicks}";
            return Query(db => db.Query<Waypoint>(query).SafeToArray());
        }

        public ServiceResult<int[]> GetCatchCountForLastTwelveMonths()
        {
            // Only TimestampDto is loaded, for non-deleted rows whose WaypointTypeId is 5.
            var selectResult = Query(db => db.Query<Waypoint>("SELECT TimestampDto FROM Waypoints WHERE Deleted IS NULL AND WaypointTypeId = 5").ToArray());
            if(selectResult.Failure) return ServiceResult<int[]>.IsFailure(selectResult.FailureMessage);

            // Each timestamp is parsed with the invariant culture and grouped by the year and
            // month of the parsed offset. The groups are then ordered newest month first.
            var catchesGroupedByMonth = selectResult.Payload.GroupBy(t =>
                                                                                  new
                                                                                  {
                                                                                    Year = DateTimeOffset.Parse(t.TimestampDto, System.Globalization.CultureInfo.InvariantCulture).Year,
                                                                                    Month = DateTimeOffset.Parse(t.TimestampDto, System.Globalization.CultureInfo.InvariantCulture).Month
                                                                                  }
                                                                      ).OrderByDescending(t => new DateTime(t.Key.Year, t.Key.Month,1));
            // Keeps the twelve newest months that have catches; older months in that set simply
            // find no match in the loop below.
            var recent = catchesGroupedByMonth.Take(12);
            var res = new int[12];
            // i runs from 0 to 11 while monthOffset runs from -11 to 0, so res[0] is eleven months
            // ago and res[11] is the current month. If now is March, res[0] is April of the
            // previous year.
            for(int i = 0, monthOffset = -11; monthOffset <= 0; i++, monthOffset++)
            {
                // The window is based on local time, from DateTimeOffset.Now.
                var pastMonth = DateTimeOffset.Now.AddMonths(monthOffset);
                var group = recent.FirstOrDefault(a => a.Key.Year == pastMonth.Year && a.Key.Month == pastMonth.Month);
                // A month without catches gets 0.
                res[i] = group?.Count() ?? 0;
            }
            return ServiceResult<int[]>.IsSuccess(res.ToArray());
        }
    }
}
