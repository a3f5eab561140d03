/*
 * Serves the recorded path points of trips for display and sync. Reads go through the base Query
 * helper, and the per-trip sync status reuses GetPathForTrip with soft-deleted points included.
 * GetAllServerIds instead opens the connection itself while holding AccessLock, times the work
 * with a LoggingStopwatch, and turns any exception into a failed result.
 */
using System;
using System.Linq;
using PelraRio.LocalStorage.Models.Trips;
using LoggingStopwatch = PelraRio.LoggingStopwatch;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class TripPathRepository : SyncRepository<TripPathPoint, long>
    {
        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            // Uses includeDeleted true, so soft-deleted points waiting to sync are
            // weighed in this status.
            var points = GetPathForTrip(tripId, includeDeleted: true);
            if (points.Failure)
            {
                return ServiceResult<TripItemsSyncStatus>.IsFailure(points.FailureMessage);
            }

            var tripPointPath = points.Payload;
            var hasNoItemsToSync = !tripPointPath.Any(t => t.ShouldSync);
            var hasFailedSyncItems = tripPointPath.Any(t => t.DidFailToSync);
            var tripItemSyncStatus = new TripItemsSyncStatus(hasNoItemsToSync, hasFailedSyncItems);
            return ServiceResult<TripItemsSyncStatus>.IsSuccess(tripItemSyncStatus);
        }

        public ServiceResult<TripPathPoint[]> GetPathForTrip(int tripId, bool includeDeleted = false)
        {
            // Without includeDeleted, only points whose Deleted is null are returned. With it,
            // every point of the trip is returned.
            return includeDeleted ? 
                Query(db => db.Table<TripPathPoint>().Where(t => t.TripId == tripId).ToArray())
                : 
                Query(db => db.Table<TripPathPoint>().Where(t => t.TripId == tripId && t.Deleted==null).ToArray());
        }
        
        public ServiceResult<TripPathPoint[]> GetTripPathPointsToSync()
        {
            return Query(db => db.Table<TripPathPoint>().Where(t => t.ShouldSync).ToArray());
        }
        
        public ServiceResult UpdateTripPathPoint(TripPathPoint pathPoint)
        {
            return Update(pathPoint);
        }

        /// <summary>
        /// Gets all ServerIds.
        /// </summary>
        /// <returns>The all server ids.</returns>
        public ServiceResult<long[]> GetAllServerIds()
        {
            using (LoggingStopwatch stopwatch = new LoggingStopwatch($"Repo Speed | {CallingClassAndMethodName()}", _maxAllowedTime))
            {
                try
                {
                    // The lock is taken before the connection opens and released after the
                    // connection is disposed, because using blocks unwind in reverse order.
                    using (AccessLock.Lock())
                    using (var db = ZaldevanSQLiteConnection)
                    using (stopwatch.WorkingTime)
                    {
                        // Only the ServerId column is selected, so the other fields of each mapped
                        // point keep their defaults. The IS NOT NULL filter ensures every ServerId
                        // has a value before .Value is read.
                        return ServiceResult<long[]>.IsSuccess(db.Query<TripPathPoint>(
                                    "SELECT ServerId FROM TripPathPoints WHERE ServerId IS NOT NULL").ToArray().Select(i => i.ServerId.Value).ToArray());
                    }
                }
                catch (Exception ex)
                {
                    return ServiceResult<long[]>.IsFailure(HandleException(ex));
                }
            }
        }
    }
}
