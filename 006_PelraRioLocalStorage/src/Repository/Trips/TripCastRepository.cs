/*
 * Reports the sync state of locally stored TripCast rows. It reads the casts for one trip or every
 * cast flagged ShouldSync, and folds a trip's casts into a TripItemsSyncStatus. The status call
 * relies on GetCastsForTrip and passes its failure message through unchanged.
 */
using System.Linq;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository.Trips;
using MoreLinq;
using TripCast = PelraRio.LocalStorage.Models.Trips.TripCast;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class TripCastRepository : SyncRepository<TripCast, long>
    {
        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            var casts = GetCastsForTrip(tripId);
            if (casts.Failure)
            {
                return ServiceResult<TripItemsSyncStatus>.IsFailure(casts.FailureMessage);
            }

            var tripCasts = casts.Payload;
            // A trip with no casts counts as having nothing to sync and no failures.
            var hasNoItemsToSync = !tripCasts.Any(t => t.ShouldSync);
            var hasFailedSyncItems = tripCasts.Any(t => t.DidFailToSync);
            var tripItemSyncStatus = new TripItemsSyncStatus(hasNoItemsToSync, hasFailedSyncItems);
            return ServiceResult<TripItemsSyncStatus>.IsSuccess(tripItemSyncStatus);
        }

        public ServiceResult<TripCast[]> GetCastsForTrip(int tripId)
        {
            return Query(db => db.Table<TripCast>().Where(t => t.TripId == tripId).ToArray());
        }

        public ServiceResult<TripCast[]> GetTripCastsToSync()
        {
            return Query(db => db.Table<TripCast>().Where(t => t.ShouldSync).ToArray());
        }
    }
}
