/*
 * Queries TripMethod rows for sync and display. The per-trip status scans every method of the
 * trip, including rows with a Deleted value, while GetTripMethods hides those rows. A failed query
 * comes back as a failed ServiceResult carrying its message.
 */
using System.Linq;
using PelraRio.LocalStorage.Models.Trips;
using MoreLinq;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class TripMethodRepository : SyncRepository<TripMethod, long>
    {
        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            var methods = Query(db => db.Table<TripMethod>().Where(t => t.TripId == tripId).ToArray());
            if (methods.Failure)
            {
                return ServiceResult<TripItemsSyncStatus>.IsFailure(methods.FailureMessage);
            }

            var tripMethods = methods.Payload;
            // For example, methods flagged ShouldSync false, false, true give hasNoItemsToSync
            // false, and a trip with no methods gives true.
            var hasNoItemsToSync = !tripMethods.Any(t => t.ShouldSync);
            var hasFailedSyncItems = tripMethods.Any(t => t.DidFailToSync);
            var tripItemSyncStatus = new TripItemsSyncStatus(hasNoItemsToSync, hasFailedSyncItems);
            return ServiceResult<TripItemsSyncStatus>.IsSuccess(tripItemSyncStatus);
        }

        public ServiceResult<TripMethod[]> GetTripMethodsToSync()
        {
            return Query(db => db.Table<TripMethod>().Where(t => t.ShouldSync).ToArray());
        }
        
        public ServiceResult<TripMethod[]> GetTripMethods(long tripId)
        {
            return Query(db => db.Table<TripMethod>().Where(tm => tm.TripId == tripId && tm.Deleted==null).ToArray());
        }
    }
}
