/*
 * Reads trip time-tracking rows for syncing: the rows still flagged ShouldSync, and a sync summary
 * for one trip.
 */
using System.Linq;
using System.Linq.Expressions;
using PelraRio.LocalStorage.Models.Trips;
using SQLite;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class TripTimeTrackingRepository : SyncRepository<TripTimeTracking, long>
    {
        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            var query = Query(db => db.Table<TripTimeTracking>().Where(t => t.TripId == tripId).ToArray());
            if (query.Failure)
                return ServiceResult<TripItemsSyncStatus>.IsFailure(query.FailureMessage);
            var items = query.Payload;
            // The first flag is true when no row for the trip still needs syncing, which includes
            // a trip with no rows. The second is true when any row failed. Rows with ShouldSync
            // false, false and one DidFailToSync give (true, true).
            var status = new TripItemsSyncStatus(!items.Any(t => t.ShouldSync),
                items.Any(t => t.DidFailToSync));
            return ServiceResult<TripItemsSyncStatus>.IsSuccess(status);
        }

        public ServiceResult<TripTimeTracking[]> GetTripTimeTrackingToSync()
        {
            return Query(db => db.Table<TripTimeTracking>().Where(t => t.ShouldSync == true).ToArray());
        }
    }
}
