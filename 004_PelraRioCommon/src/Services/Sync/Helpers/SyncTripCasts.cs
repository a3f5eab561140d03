/*
 * Uploads trip cast records from the device to the server through the SyncBase overrides; the
 * download side is empty, so data moves only outward. GetLocalItemsToSync supplies the records the
 * repository marks for sync, and SendItemToServer posts each one once its parent trip has a server
 * id. SendItemToServer then stores the returned id, clears the sync flag and saves locally. If
 * that local save fails, it restores the flags.
 */
using JalvoTro.Web.Api.Models.Trip;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository.Trips;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;

namespace PelraRio.Common.Services.Sync.Helpers
{
    public class SyncTripCasts : SyncBase<CastModel, TripCast, TripCastRepository, long>
    {
        protected override Task<ApiServiceResult<CastModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            // Nothing is downloaded for casts, so this reports success with an empty array rather
            // than a failure.
            return Task.FromResult(ApiServiceResult<CastModel[]>.IsSuccess(Array.Empty<CastModel>(), HttpStatusCode.OK));
        }

        protected override ServiceResult<TripCast[]> GetLocalItemsToSync()
        {
            return Repository.GetTripCastsToSync();
        }

        protected override int? LocalTripId(TripCast l) => l.TripId;
        protected override async Task<ApiServiceResult> SendItemToServer(TripCast item, CancellationToken cancelToken)
        {
            var tripResult = TripRepository.GetTrip(item.TripId);
            if (tripResult.Failure)
            {
                return ApiServiceResult.From(tripResult);
            }

            // A cast cannot be posted before its trip exists on the server; the item is left
            // untouched, so it stays pending for a later pass.
            if (!tripResult.Payload.ServerId.HasValue) return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            var res = await ApiService.SaveTripCast(item, tripResult.Payload, cancelToken);
            if (res.Failure)
            {
                return ApiServiceResult.From(res);
            }

            // An id of 0 would overwrite ServerId with a meaningless value, so it is treated as an
            // upload failure.
            if (res.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }

            // An existing ServerId is kept, so re-uploading an already known cast does not replace
            // its id.
            if (!item.ServerId.HasValue)
            {
                var remote = res.Payload;
                item.ServerId = remote.Id;
            }

            item.ShouldSync = false;
            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // Resetting both fields makes the in-memory item look unsent again, matching the
                // record that failed to save.
                item.ShouldSync = true;
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }
            return ApiServiceResult.IsSuccess(res.StatusCode);
        }

        public override bool SaveItemsLocal(IEnumerable<CastModel> items, CancellationToken cancellationToken)
        {
            // Don't need to get these from server
            return true;
        }

        protected override ServiceResult UpdateLocalRecord(TripCast item) => Repository.Update(item);
    }
}
