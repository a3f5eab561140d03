/*
 * Synchronises trip path points between local storage and the server through the shared SyncBase
 * flow. GetRemoteItems pages through server changes in two passes, first for active trips and then
 * for completed trips, and flags the second pass as complete paths. SaveItemsLocal matches
 * incoming points to local trips by server trip id, inserts points it has not seen and stamps or
 * clears deletion on points it already holds. SendItemToServer uploads a local point only once its
 * trip has a server id, keeps the returned server id and resets its flags if the local save fails.
 */
using JalvoTro.Web.Api.Models;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Domain;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository.Trips;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TripPathPoint = PelraRio.LocalStorage.Models.Trips.TripPathPoint;
using Trip = PelraRio.LocalStorage.Models.Trips.Trip;

namespace PelraRio.Common.Services.Sync.Helpers
{
    public class SyncTripPathPoints : SyncBase<TripPathModel, TripPathPoint, TripPathRepository, long>
    {
        private readonly TripRepository _tripRepository;

        public SyncTripPathPoints()
        {
            // Resolved once at construction, so TripRepository must be registered in the container
            // before this helper is created; a null result throws.
            _tripRepository = Mvx.IoCProvider.Resolve<TripRepository>() ?? throw new ArgumentNullException(nameof(TripRepository));
        }

        protected override async Task<ApiServiceResult<TripPathModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            var skip = 0;
            var take = 10000;
            var itemCount = 0;
            var items = new List<TripPathModel>();

            #region Get Path only from active Trips
            // Paging stops on the first short page: with 25000 changes, pages of 10000, 10000 and
            // 5000 take three requests, while exactly 20000 needs a fourth, empty request to end
            // the loop.
            do
            {
                // Get all changes to trips on active trips
                var itemsRequest = await ApiService.GetNewOrUpdatedTripPathsActiveTrips(lastSync, skip, take, cancelToken);
                if (itemsRequest.Failure)
                {
                    // A failing page discards everything gathered so far, including the results of
                    // the first pass.
                    return ApiServiceResult<TripPathModel[]>.IsFailure(itemsRequest);
                }

                items.AddRange(itemsRequest.Payload);

                itemCount = itemsRequest.Payload.Length;
                skip += take;

            } while (itemCount == take);
            #endregion

            #region Get Path only from completed trips
            skip = 0;
            // From here the loop condition counts distinct trip ids, not points, so take limits
            // trips per page.
            take = 5;

            do
            {
                // Get all changes to trip path on completed trips
                var itemsRequest = await ApiService.GetNewOrUpdatedTripPathsCompletedTrips(lastSync, skip, take, cancelToken);
                if (itemsRequest.Failure)
                {
                    return ApiServiceResult<TripPathModel[]>.IsFailure(itemsRequest);
                }

                foreach (var item in itemsRequest.Payload)
                {
                    // Mark as a complete path
                    item.CompletePath = true;
                }

                items.AddRange(itemsRequest.Payload);

                // A page holding points from 5 different trips asks for another page; one holding
                // points from 3 trips ends the loop.
                itemCount = itemsRequest.Payload.Select(p => p.TripId).Distinct().Count();
                skip += take;
            } while (itemCount == take);
            #endregion

            return ApiServiceResult<TripPathModel[]>.IsSuccess(items.ToArray(), HttpStatusCode.OK);
        }

        protected override ServiceResult<TripPathPoint[]> GetLocalItemsToSync()
        {
            return Repository.GetTripPathPointsToSync();
        }

        protected override int? LocalTripId(TripPathPoint l)
        {
            return l.TripId;
        }

        protected override async Task<ApiServiceResult> SendItemToServer(TripPathPoint item, CancellationToken cancelToken)
        {
            var tripResult = TripRepository.GetTrip(item.TripId);
            if (tripResult.Failure)
            {
                return ApiServiceResult.From(tripResult);
            }

            // The point is returned untouched, so its ShouldSync flag and ServerId stay as they
            // were.
            if (tripResult.Payload.ServerId is null)
            {
                // Can happen trips have not been synced yet!
                return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            }

            var res = await ApiService.SaveTripPathPoint(item, tripResult.Payload, cancelToken);
            if (res.Failure)
            {
                return ApiServiceResult.From(res);
            }

            // A zero id in the response counts as failure before any local field is changed.
            if (res.Payload.TripPathId == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!", null, null);
            }

            // A point that already has a server id keeps it; only a first upload takes the id from
            // the response.
            if (item.ServerId is null)
            {
                var remote = res.Payload;
                item.ServerId = remote.TripPathId;
            }

            item.ShouldSync = false;

            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // The in-memory point is set back to the unsynced state so it matches what is
                // still stored locally.
                item.ShouldSync = true;
                item.ServerId = null;

                return ApiServiceResult.From(localSaveResult);
            }

            return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
        }

        public override bool SaveItemsLocal(IEnumerable<TripPathModel> items, CancellationToken cancellationToken)
        {
            // The loop below visits only trips found here, so incoming points whose trip has no
            // local copy are skipped.
            var res1 = _tripRepository.GetTripsByServerIds(items.Select(i => i.TripId).Distinct());
            if (res1.Failure) return false;
            var trips = res1.Payload;

            foreach (var trip in trips)
            {
                var resPoints = Repository.GetPathForTrip(trip.Id, true);
                if (resPoints.Failure) return false;
                // Only points that already have a server id can be matched against the batch.
                var existingPointsServerIds = new HashSet<long>(
                    resPoints.Payload.Where(tpp => tpp.ServerId.HasValue).Select(tpp => tpp.ServerId.Value)
                    );

                #region New points

                // Unknown server ids for this trip become new local rows that carry the local trip
                // id in place of the server trip id.
                var newPoints = items.Where(i => !existingPointsServerIds.Contains(i.TripPathId)).Where(i => i.TripId == trip.ServerId).Select(i => MapToLocal(i, trips)).ToArray();
                if (newPoints.Any())
                {
                    var resInsert = Repository.Insert(newPoints);
                    if (resInsert.Failure)
                    {
                        return false;
                    }
                }
                #endregion

                #region Changed existing points
                // Only the server ids of these mapped points are used below; their coordinates and
                // timestamps are not written to the existing rows.
                var changedPoints = items.Where(i => existingPointsServerIds.Contains(i.TripPathId)).Where(i => i.TripId == trip.ServerId).Select(i => MapToLocal(i, trips)).ToArray();
                if (changedPoints.Any())
                {
                    // A point not uploaded yet (no server id, as the end of a trip just ended) is
                    // left as it is.
                    var existingPoints = resPoints.Payload.Where(p => p.ServerId.HasValue).ToArray();

                    // Points whose server id is absent from this batch get a deletion stamp.
                    var deletedItemIds = existingPoints.Select(p => p.ServerId.Value).Except(changedPoints.Select(p => p.ServerId.Value)).ToArray();
                    var deletedItems = existingPoints.Where(p => deletedItemIds.Contains(p.ServerId.Value)).ToArray();
                    foreach (var newlyDeleted in deletedItems)
                    {
                        // Each point reads the clock on its own, so stamps within one batch can
                        // differ slightly.
                        var deletedTimestamp = DateTimeOffset.Now;
                        newlyDeleted.Deleted = deletedTimestamp.Ticks;
                        newlyDeleted.DeletedDto = deletedTimestamp.ToStringWithMs();
                    }

                    // Points present in the batch have any earlier deletion stamp cleared, which
                    // undoes a deletion applied by a previous sync.
                    var restoredItemIds = existingPoints.Select(p => p.ServerId.Value).Except(deletedItemIds).ToArray();
                    var restoredItems = existingPoints.Where(p => restoredItemIds.Contains(p.ServerId.Value)).ToArray();
                    foreach (var restored in restoredItems)
                    {
                        restored.Deleted = null;
                        restored.DeletedDto = null;
                    }

                    // Every existing point with a server id is written back, whether it was
                    // stamped, restored or unchanged.
                    Repository.UpdateAll(existingPoints);
                }
                #endregion
            }
            // Also true when no incoming point matched a local trip.
            return true;
        }
        /// <summary>
        /// Timestamp and LastUpdated are both taken from the model's timestamp, and ShouldSync is
        /// cleared so a downloaded point is not uploaded again.
        /// </summary>
        private void MapToLocal(TripPathModel model, TripPathPoint data)
        {
            data.Latitude = model.Latitude;
            data.Longitude = model.Longitude;
            data.PointType = (TripPathPointType)model.PointType;
            data.Timestamp = model.Timestamp.Ticks;
            data.TimestampDto = model.Timestamp.ToString(System.Globalization.CultureInfo.InvariantCulture);
            data.LastUpdated = model.Timestamp.Ticks;
            data.LastUpdatedDto = model.Timestamp.ToStringWithMs();
            data.ShouldSync = false;
        }

        /// <summary>
        /// Single throws if no local trip, or more than one, has the model's server trip id.
        /// </summary>
        private TripPathPoint MapToLocal(TripPathModel model, IEnumerable<Trip> trips)
        {
            var data = new TripPathPoint
            {
                ServerId = model.TripPathId,
                TripId = trips.Single(t => t.ServerId == model.TripId).Id
            };

            MapToLocal(model, data);

            return data;
        }

        /// <summary>
        /// The update is delegated to the repository without further checks.
        /// </summary>
        protected override ServiceResult UpdateLocalRecord(TripPathPoint item) => Repository.UpdateTripPathPoint(item);
    }
}
