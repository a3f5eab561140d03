/*
 * Synchronises user badges between local storage and the API, filling in the badge-specific steps
 * of the generic SyncBase pipeline. The API refers to trips by server id, so SaveItemsLocal
 * converts those ids to local trip ids through the trip repository before mapping. On upload,
 * SendItemToServer does the reverse: it loads the local trip and passes it to the API. A
 * successful upload records the ServerId and clears ShouldSync; if the local save then fails, it
 * restores ShouldSync and clears ServerId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using JalvoTro.Web.Api.Models;
using Newtonsoft.Json;

namespace PelraRio.Common.Services.Sync.Helpers
{
    public class SyncUserBadges : SyncBase<UserBadgeModel, UserBadge, UserBadgeRepository, long>
    {
        public override bool SaveItemsLocal(IEnumerable<UserBadgeModel> items, CancellationToken cancellationToken)
        {
            // Materialise once, because the sequence is enumerated several times below.
            items = items.SafeToArray();
            var allSaved = true;
            // Server ids of the incoming batch; duplicate ids collapse into one entry.
            var existingItems = new HashSet<long>(items.Select(i => i.Id.Value));

            // The API doesn't have a trip id, it uses a trip server id. We will store one in our database.
            // Lets look up the corresponding trip ids from our local database.
            var tripsResult = TripRepository.GetTripsByServerIds(items.Where(i => i.TripId.HasValue).Select(i => (long)i.TripId.Value));
            if (tripsResult.Failure)
                return false;
            var trips = tripsResult.Payload;
            // Maps each trip server id to its local trip id. MapToLocal throws
            // KeyNotFoundException for a badge whose trip is not stored locally, and nothing here
            // catches it.
            var tripIdMap = trips.ToDictionary(t => t.ServerId.Value, t => t.Id);
            
            cancellationToken.ThrowIfCancellationRequested();

            var getResult = Repository.GetByServerIds(existingItems);
            if (getResult.Failure)
                return false;

            var existing = getResult.Payload;
            
            cancellationToken.ThrowIfCancellationRequested();

            // Incoming server ids that have no local row. For example, incoming 5, 6 and 7 with a
            // local row only for 6 gives {5, 7}; those are inserted, and 6 goes to the update
            // loop.
            var missingServerIds = new HashSet<long>(existingItems.Except(existing.Select(l=>l.ServerId.Value)));

            // Save the missing records
            var newItems = items.Where(i => missingServerIds.Contains(i.Id.Value)).Select(i=> MapToLocal(i, tripIdMap)).ToArray();
            if (newItems.Any())
            {
                ServiceResult result;
                
                cancellationToken.ThrowIfCancellationRequested();
                // All new rows are inserted in one call. A failure is logged and reflected in the
                // return value, but updates still run.
                result = Repository.Insert(newItems);
                if (result.Failure)
                {
                    allSaved = false;
                    LoggingService.LogServiceResult(result, "Failed to save locally missing records");
                }
            }

            foreach (var local in existing)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Finds the incoming model for this local row.
                var update = items.Single(p => p.Id.HasValue && p.Id.Value == local.ServerId);
                // Compares the stored invariant timestamp string with the incoming one. Equal or
                // newer local data is skipped, so an unchanged server copy is not rewritten.
                if (DateTimeOffset.Parse(local.LastUpdatedDto, CultureInfo.InvariantCulture)>=update.LastUpdated)
                    continue;

                MapToLocal(update, local, tripIdMap);
                ServiceResult result;

                result = Repository.Update(local);

                if (result.Failure)
                {
                    allSaved = false;
                    LoggingService.LogServiceResult(result, $"Failed to updated record for ServerId {update.Id.Value}");
                }
            }
            return allSaved;
        }

        protected override ServiceResult<UserBadge[]> GetLocalItemsToSync()
            => Repository.GetUserBadgesToSync();

        protected override Task<ApiServiceResult<UserBadgeModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
            => ApiService.GetNewOrUpdatedUserBadges(lastSync, cancelToken);

        protected override int? LocalTripId(UserBadge l) => l.TripId;
        
        protected override async Task<ApiServiceResult> SendItemToServer(UserBadge item, CancellationToken cancelToken)
        {
            // Stays null for badges not earned from a trip; those are sent without a trip.
            Trip trip = null;
            if (item.TripId.HasValue)
            {
                var tripResult = TripRepository.Get(item.TripId.Value);
                if (tripResult.Failure)
                {
                    // The badge is awarded from a trip but we can't find the trip so lets just leave it for now
                    // and see if it ever comes back.
                    return ApiServiceResult.IsFailure($"Couldn't find trip {item.TripId.Value}");

                }

                trip = tripResult.Payload;
            }

            // If the server's trip id doesn't exist, we are probably in offline mode. We will try to upload it later
            if (trip != null && trip.ServerId == null)
            {
                // Reports success without calling the API and leaves ShouldSync set, so the badge
                // stays pending until the trip has a server id.
                return ApiServiceResult.IsSuccess(System.Net.HttpStatusCode.OK);

            }
            
            // Call the API
            var res = await ApiService.SaveUserBadge(item, trip, cancelToken);
            if (res.Failure)
                return ApiServiceResult.From(res);

            // A missing or zero id from the server counts as failure, and the local item is left
            // unchanged.
            if (res.Payload.Id == null || res.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero");
            }

            // Only the first upload assigns ServerId; an existing value is kept.
            if (item.ServerId == null)
            {
                item.ServerId = res.Payload.Id;
            }
            item.ShouldSync = false;

            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // Undoes the in-memory changes so the badge stays marked for sync.
                item.ShouldSync = true;
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }

            return ApiServiceResult.IsSuccess(System.Net.HttpStatusCode.OK);
        }

        protected override ServiceResult UpdateLocalRecord(UserBadge item)
            => Repository.Update(item);

        private void MapToLocal(UserBadgeModel model, UserBadge local, Dictionary<long, int> tripIdMap)
        {
            // Timestamps are stored both as ticks and as invariant strings; SaveItemsLocal parses
            // LastUpdatedDto back for its newer-than check.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToString(CultureInfo.InvariantCulture);

            local.ServerId = model.Id;
            local.BrandId = model.BrandId;
            local.Type = (int) model.Type;
            local.Earned = model.Earned.ToString(CultureInfo.InvariantCulture);
            local.Level = model.Level;
            local.Seen = model.Seen;

            if (model.TripId.HasValue)
            {
                // A badge linked to a trip that is absent from the map aborts the whole save with
                // an exception. For new items, this happens before anything is inserted.
                if (!tripIdMap.ContainsKey(model.TripId.Value))
                {
                    throw new KeyNotFoundException($"UserBadge ServerId: {model.Id} is related to Trip ServerId: {model.TripId.Value} but that trip does not exist!");
                }
                local.TripId = tripIdMap[model.TripId.Value];
            }
        }
        
        /// <summary>
        /// Builds a fresh row for insertion, reusing the field mapping above.
        /// </summary>
        private UserBadge MapToLocal(UserBadgeModel model, Dictionary<long, int> tripIdMap)
        {
            var local = new UserBadge();
            MapToLocal(model, local, tripIdMap);
            return local;
        }
    }
}
