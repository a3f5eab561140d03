using JalvoTro.Web.Api.Models.WeatherConditions;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.LocalStorage.Repository.Trips;

namespace PelraRio.Common.Services.Sync.Helpers
{
    /// <summary>
    /// Syncs weather records keyed by server id (long), matching them to local trips through the
    /// trips' server ids.
    /// </summary>
    public class SyncWeather : SyncBase<WeatherConditionModel, WeatherConditions, WeatherConditionsRepository, long>
    {
        protected override async Task<ApiServiceResult<WeatherConditionModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            int skip = 0;
            // Paging keeps requesting until a page comes back shorter than take, so 25,000 changes
            // arrive as pages of 10,000, 10,000 and 5,000; an exact multiple costs one extra
            // request that returns empty.
            int take = 10000;
            int itemCount = 0;
            var items = new List<WeatherConditionModel>();
            do
            {
                ApiServiceResult<WeatherConditionModel[]> itemsRequest =
                    await ApiService.GetNewOrUpdatedWeather(lastSync, skip, take, cancelToken);

                if (itemsRequest.Failure)
                {
                    // Any failed page discards the pages already fetched, so a partial download is
                    // never merged.
                    return ApiServiceResult<WeatherConditionModel[]>.IsFailure(itemsRequest);
                }

                items.AddRange(itemsRequest.Payload);
                itemCount = itemsRequest.Payload.Length;
                skip += take;
            } while (itemCount == take);

            return ApiServiceResult<WeatherConditionModel[]>.IsSuccess(items.ToArray(), HttpStatusCode.OK);
        }

        protected override ServiceResult<WeatherConditions[]> GetLocalItemsToSync()
        {
            return Repository.GetWeatherConditionsToSync();
        }

        protected override int? LocalTripId(WeatherConditions dataWeather)
        {
            // This method allows NULL Trip IDs, but those entries cannot be synced to the server
            // and should not exist because Trip Weather requires a trip
            return dataWeather.TripId;
        }

        protected override async Task<ApiServiceResult> SendItemToServer(WeatherConditions item, CancellationToken cancelToken)
        {
            // Already synced!
            if (item.ServerId != null)
                return ApiServiceResult.IsSuccess(HttpStatusCode.OK);

            // Get the trip for this model
            ServiceResult<Trip> tripResult = TripRepository.GetTrip((long)item.TripId);
            if (tripResult.Failure)
            {
                return ApiServiceResult.From(tripResult);
            }
            var trip = tripResult.Payload;
            
            // Trip syncing is currently disabled, but just in case this record gets orphaned
            // before the Trip can sync, it doesn't qualify to sync
            if (trip.ServerId == null)
            {
                return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            }
            
            // Send it to the server
            ApiServiceResult<WeatherConditionModel> res = await ApiService.SaveWeather(item, trip, cancelToken);
            
            if (res.Failure)
            {
                return ApiServiceResult.From(res);
            }

            // This shouldn't be possible
            if (res.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }

            // Store the ServerId locally
            if (item.ServerId == null)
            {
                var remote = res.Payload;
                item.ServerId = remote.Id;
            }

            // Save the item as synced
            item.ShouldSync = false;
            ServiceResult localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // Rolling back both fields leaves the record looking unsynced, so the next pass
                // uploads it again instead of treating the failed local save as done.
                item.ShouldSync = true;
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }

            return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
        }

        public override bool SaveItemsLocal(IEnumerable<WeatherConditionModel> items, CancellationToken cancellationToken)
        {
            // Alight we're going to do this the dumb way because we can't assume that the trips are completely
            // synced locally before the weather (because trips are synced per-trip instead of as a whole group)
            // So, let's start with looking up a dict of [<localTripIdByServerTripIds>]
            items = items.Where(i => i.TripId != null && i.Id != null).ToArray(); // can't handle orphans
            var dataStreamTripServerIds = items.Select(i => i.TripId.Value).Distinct().ToArray();
            ServiceResult<Trip[]> tripLookupById = TripRepository.GetTripsByServerIds(dataStreamTripServerIds);
            if (tripLookupById.Failure)
            {
                // Error already logged
                return false;
            }

            // Every trip returned was found by server id, so ServerId.Value is set here.
            var localTripIdsByServerTripIds = tripLookupById.Payload.ToDictionary(t => t.ServerId.Value, t => t.Id);

            // Filter out items with missing trip ID references (in case something fell out of sync
            // in the trips)
            items = items.Where(i => localTripIdsByServerTripIds.ContainsKey(i.TripId.Value)).ToArray(); // filter out orphans

            // Next step: Filter out items that are already up to date
            // These items are candidates to update
            var remoteItemsByServerId = new Dictionary<long, WeatherConditionModel>();
            foreach(var model in items)
            {
                long serverId = (long)model.Id;

                // Zero is rejected by throwing rather than skipping, which aborts the whole batch
                // including items already read.
                if (serverId == 0) // can't handle missing IDs!
                    throw new Exception("Id is zero!");

                // A duplicate server id in the download keeps the last copy seen.
                remoteItemsByServerId[serverId] = model;
            }

            bool anyFailures = false;
            cancellationToken.ThrowIfCancellationRequested();
            var serverIds = remoteItemsByServerId.Keys;
            ServiceResult<WeatherConditions[]> lookupResult = Repository.GetByServerIds(serverIds);
            if (lookupResult.Failure)
            {
                // Already logged
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();
            WeatherConditions[] matchingLocal = lookupResult.Payload;
            // Alright now I want to check which local records are missing
            var missingServerIds = new HashSet<long>(
                serverIds
                    .Where(s => !matchingLocal.Any(l => l.ServerId == s))
                    .ToArray());

            var missingLocal =
                remoteItemsByServerId
                .Where(p => missingServerIds.Contains(p.Key))
                .Select(p => MapToLocal(p.Value, localTripIdsByServerTripIds))
                .ToArray();
            
            if (missingLocal.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var insertResult = Repository.Insert(missingLocal);
                if (insertResult.Failure)
                {
                    anyFailures = true;
                    LoggingService.LogServiceResult(insertResult, $"failed to save missing local record to {nameof(WeatherConditionsRepository)}");
                }
            }
            
            // Merge matching updated items into the local store
            foreach (var local in matchingLocal)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Every matched local record came from a lookup by these keys, so the indexer
                // finds its remote model.
                var remote = remoteItemsByServerId[(long)local.ServerId];

                // Local time is rebuilt with its stored offset so the comparison with the server's
                // DateTimeOffset uses the same instant.
                DateTimeOffset lastUpdatedLocal = local.LastUpdated.ToDtoWithOffsetFromDto(local.LastUpdatedDto);
                // On equal timestamps the remote copy wins and overwrites local.
                if (lastUpdatedLocal > remote.LastUpdated)
                {
                    continue; // local is newer
                }

                MapToLocal(remote, local, localTripIdsByServerTripIds);
                var updateResult = Repository.Update(local);
                if (updateResult.Failure)
                {
                    anyFailures = true;
                    LoggingService.LogServiceResult(updateResult, $"failed to update existing local record to {nameof(WeatherConditionsRepository)}");
                }
            }
            
            // Insert and update failures are logged and skipped so the rest still merge; the
            // caller only sees false.
            return !anyFailures;
        }
        
        protected WeatherConditions MapToLocal(WeatherConditionModel model, Dictionary<long,int> localTripIdsByServerTripIds)
        {
            var local = new WeatherConditions();
            MapToLocal(model, local, localTripIdsByServerTripIds);
            return local;
        }

        /// <summary>
        /// Fields are copied onto an existing instance so updates keep the local primary key and
        /// local-only fields such as ShouldSync.
        /// </summary>
        protected void MapToLocal(WeatherConditionModel model, WeatherConditions local, Dictionary<long, int> localTripIdsByServerTripIds)
        {
            local.ServerId = model.Id;
            local.WaterTemp = model.WaterTemp;
            local.WaterFlow = model.WaterFlow;
            local.WaterGauge = model.WaterGauge;
            local.WaterDepth = model.WaterDepth;
            local.AirTemp = model.AirTemp;
            local.Clarity = model.Clarity;
            local.AirPressure = model.AirPressure;
            local.AirPressureTrend = model.AirPressureTrend;
            local.Moon = (int?)model.Moon;
            local.Wind = model.Wind;
            local.WindDirection = model.WindDirection;
            local.SiteName = model.SiteID;
            local.Wind = model.Wind;
            
            // Timestamp (historic, local)
            local.Timestamp = model.Timestamp.Ticks;
            local.TimestampDto = model.Timestamp.ToStringWithMs();
            
            // LastUpdated is stored as a string since it's a DateTimeOffset, with LastUpdatedDto
            // being the local time (the part that gets converted)
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            // Same relationship
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);

            // The trip id is left unchanged when the server trip has no local match; for new
            // records that means it stays unset.
            if (model.TripId != null && localTripIdsByServerTripIds.ContainsKey(model.TripId.Value))
            {
                local.TripId = localTripIdsByServerTripIds[model.TripId.Value];
            }
        }

        protected override ServiceResult UpdateLocalRecord(WeatherConditions item) => Repository.Update(item);
    }
}
