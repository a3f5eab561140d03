/*
 * Uploads trip method records from the device to the server through the SyncBase overrides, in the
 * same way as the cast sync. No methods are fetched from the server, and SaveItemsLocal ignores
 * its input. SendItemToServer waits until the parent trip has a server id, then posts the method
 * and records the server id. It clears ShouldSync, saves the record locally, and rolls those
 * fields back if the save fails.
 */
using JalvoTro.Web.Api.Models;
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
    public class SyncTripMethods : SyncBase<TripMethodModelForCreate, TripMethod, TripMethodRepository, long>
    {
        protected override Task<ApiServiceResult<TripMethodModelForCreate[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            // An empty successful result means the download phase has nothing to merge.
            return Task.FromResult(ApiServiceResult<TripMethodModelForCreate[]>.IsSuccess(Array.Empty<TripMethodModelForCreate>(), HttpStatusCode.OK));
        }

        protected override ServiceResult<TripMethod[]> GetLocalItemsToSync()
        {
            return Repository.GetTripMethodsToSync();
        }

        protected override int? LocalTripId(TripMethod l) => l.TripId;
        protected override async Task<ApiServiceResult> SendItemToServer(TripMethod item, CancellationToken cancelToken)
        {
            var tripResult = TripRepository.GetTrip(item.TripId);
            if (tripResult.Failure)
            {
                return ApiServiceResult.From(tripResult);
            }

            // The trip must be uploaded first; returning success here skips the item without
            // clearing ShouldSync, so it is retried on a later sync.
            if (!tripResult.Payload.ServerId.HasValue) return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            var res = await ApiService.SaveTripMethod(item, tripResult.Payload, cancelToken);
            if (res.Failure)
            {
                return ApiServiceResult.From(res);
            }

            // A zero id from the server is rejected before anything local changes.
            if (res.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }

            // Only a method without a ServerId takes the id from the response.
            if (!item.ServerId.HasValue)
            {
                var remote = res.Payload;
                item.ServerId = remote.Id;
            }

            // The flag is cleared before the save so the persisted record is no longer selected by
            // GetTripMethodsToSync.
            item.ShouldSync = false;
            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // On a failed local save, the item is marked pending again and its ServerId is
                // cleared.
                item.ShouldSync = true;
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }
            // This returns a fixed OK status rather than the status from SaveTripMethod's
            // response.
            return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
        }

        public override bool SaveItemsLocal(IEnumerable<TripMethodModelForCreate> items, CancellationToken cancellationToken)
        {
            // Don't need to get these from server
            return true;
        }

        protected override ServiceResult UpdateLocalRecord(TripMethod item) => Repository.Update(item);
    }
}
