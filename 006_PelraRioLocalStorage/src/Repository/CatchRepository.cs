/*
 * Reads catch records and their catch waypoints from the local SQLite store. Several lookups first
 * collect waypoint ids from the Waypoints table, filtered by type, deletion, sync flag or server
 * id. They then load the Catches rows whose WaypointId is among those ids, through the private
 * helper that queries in batches of 500. Each public method hands its database work to an
 * inherited wrapper, which supplies the connection under the shared lock.
 */
using PelraRio.LocalStorage.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.LocalStorage.Repository
{
    public class CatchRepository : RepositoryBase<Models.Catch>, ICatchRepository
    {
        /// <summary>
        /// WaypointTypeId value that the raw SQL filters below compare against.
        /// </summary>
        const int _catchType = 5;

        /// <summary>
        /// Queries the ids 500 at a time, so each translated IN list binds at most 500 values. The
        /// loop ends after the first short batch: 1200 ids run batches of 500, 500 and 200, while
        /// exactly 1000 ids run 500, 500 and then an empty batch. No ids at all run one empty query
        /// and give an empty array.
        /// </summary>
        private Models.Catch[] GetCatchesByWaypointIds(SQLiteConnection db, int[] waypointIds)
        {
            var batch = new int[] { };
            var catchList = new List<Models.Catch>();
            const int batchSize = 500;

            var n = 0;
            Catch[] result;
            do
            {
                batch = waypointIds.Skip(n).Take(batchSize).ToArray();
                result = db.Table<Models.Catch>().Where(c => batch.Contains(c.WaypointId)).SafeToArray();
                catchList.AddRange(result);
                n += batchSize;
            } while (batch.Length == batchSize);

            return catchList.ToArray();
        }

        public ServiceResult<Models.Catch[]> GetCatches(int tripId)
        {
            return base.Query(db =>
            {
                // Waypoints with any Deleted value are left out; their catches are then matched in
                // one query, without batching.
                var catchWaypoints = db.Table<Models.Waypoint>().Where(w => w.TripId == tripId && w.Deleted == null).ToArray();
                var catchWaypointIds = catchWaypoints.Select(w => w.Id).ToArray();
                var catches = db.Table<Models.Catch>().Where(c => catchWaypointIds.Contains(c.WaypointId)).ToArray();

                return catches;
            });
        }

        public ServiceResult<Models.Catch[]> GetCatchesByServerIds(IEnumerable<long> serverIds)
        {
            return Query(db =>
            {
                var serverIdSet = new HashSet<long>(serverIds);

                // The IS NOT NULL filter lets ServerId.Value always read a value below. Deleted
                // waypoints are not excluded, and duplicate server ids collapse in the set.
                var query = $"SELECT Id, ServerId FROM Waypoints WHERE WaypointTypeId={ _catchType } AND ServerId IS NOT NULL";
                var waypointIds = db.Query<Models.Waypoint>(query).Where(w => serverIdSet.Contains(w.ServerId.Value)).Select(w => w.Id).SafeToArray();
                return GetCatchesByWaypointIds(db, waypointIds);
            });
        }

        public ServiceResult<Models.Catch> GetCatch(int catchId)
        {
            return GetItem(db =>
            {
                // First throws when no catch has this id, and GetItem turns that into a failure
                // result.
                return db.Table<Models.Catch>().First(w => w.Id == catchId);
            });
        }

        public ServiceResult<Models.Catch[]> GetCatchesToSync()
        {
            return Query(db =>
            {
                // There is no Deleted filter here, so deleted catch waypoints flagged for sync are
                // returned as well.
                var query = $"SELECT Id FROM Waypoints WHERE ShouldSync=1 AND WaypointTypeId={ _catchType }";
                var waypointIds = db.Query<Models.Waypoint>(query).SafeToArray().Select(w => w.Id).SafeToArray();

                return GetCatchesByWaypointIds(db, waypointIds);
            });
        }

        public ServiceResult<Models.Catch> GetCatchByWaypointId(int waypointId)
        {
            return GetItem(db =>
            {
                return db.Table<Models.Catch>().First(c => c.WaypointId == waypointId);
            });
        }

        public ServiceResult<Models.Catch[]> GetCatchesByWaypointIds(IEnumerable<int> waypointIds)
        {
            // The ids are joined into the SQL text when the method is called, outside the lock,
            // and sent as one IN list without batching.
            var query = "SELECT * FROM Catches WHERE Catches.WaypointId IN (" + string.Join(",", waypointIds) + ")";
            return Query(db => db.Query<Models.Catch>(query).SafeToArray());
        }

        public ServiceResult<Models.Catch[]> GetCatchesWithSpecies()
        {
            var query = $"SELECT Id FROM Waypoints WHERE Deleted IS NULL AND WaypointTypeId={ _catchType }";

            return Query(db =>
            {
                var result = db.Query<Models.Waypoint>(query).Select(w => w.Id).SafeToArray();

                // Catches without a SubSpeciesId are dropped in memory, after the batched load.
                return GetCatchesByWaypointIds(db, result).Where(c => c.SubSpeciesId != null).SafeToArray();
            });
        }

        public ServiceResult<int> GetTotalCatchCount()
        {
            // Counts catch waypoints that are not deleted, rather than rows in Catches.
            var query = $"SELECT count(*) FROM Waypoints WHERE Deleted IS NULL AND WaypointTypeId={_catchType}";

            return Count(db => db.ExecuteScalar<int>(query));
        }

        public ServiceResult<Models.Catch[]> GetFirstCatchOfEachSpecies()
        {
            // The self-join keeps a row only when no row of the same subspecies has an earlier
            // timestamp. Example: subspecies 3 at 10 and 20; the 20 row pairs with 10 and is
            // dropped, and the 10 row finds no partner and stays. Rows tied at the earliest time
            // are all kept.
            var query =
@"with
selection as (
select c.*, w.Timestamp
from catches c
    inner join waypoints w on c.WaypointId = w.Id
where c.SubSpeciesId is not null and w.deleted is null
)
select a.Id, a.SubSpeciesId, a.Length, a.Weight, a.Harvest, a.MethodId, a.WaypointId
from selection a
left join selection b on a.SubSpeciesId=b.SubSpeciesId and a.Timestamp > b.Timestamp
where b.Timestamp is null
";
            return Query(db => db.Query<Models.Catch>(query).SafeToArray());
        }

        public ServiceResult<IEnumerable<Models.Waypoint>> CatchWaypointsInTimespan(long startTicks, long endTicks)
        {
            var query =
                "select * from Waypoints where Deleted is null and " +
                $"WaypointTypeId={ _catchType } and " +
                $"Timestamp >= { startTicks } and " +
                $"Timestamp <= { endTicks }";

            // Both tick bounds are inclusive; sqlite-net Query returns a filled list, so nothing
            // reads the connection after it is disposed.
            return GenericQuery<IEnumerable<Models.Waypoint>>(db => db.Query<Models.Waypoint>(query));
        }
    }
}
