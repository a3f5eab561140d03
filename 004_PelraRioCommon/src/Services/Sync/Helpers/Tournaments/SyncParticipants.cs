using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Tournaments;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Tournaments;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers.Tournaments
{
    /// <summary>
    /// Sync helper for participants
    /// </summary>
    public class SyncParticipants : SyncBase<ParticipantModel, Participant, ParticipantRepository, long>
    {
        /// <summary>
        /// Catch waypoints are stored locally by their own ids, so this repository turns server ids
        /// into local ids on download and local ids back into server ids on upload.
        /// </summary>
        private WaypointRepository _waypointRepository = Mvx.IoCProvider.Resolve<WaypointRepository>();

        #region SaveItemsLocal
        /// <summary>
        /// Save items downloaded from the server to the local database.
        /// </summary>
        /// <returns>True if the save was successful (no exception, no missed records), false if there were </returns>
        public override bool SaveItemsLocal(IEnumerable<ParticipantModel> items, CancellationToken cancellationToken)
        {
            // Materialized once because the items are enumerated several times below, and again
            // for each local record in the update loop.
            items = items.SafeToArray();

            var success = true;

            // Every downloaded item must carry an id; a null Id throws here before anything is
            // saved. Duplicate server ids collapse into one entry.
            var serverIds = new HashSet<long>(items.Select(i => i.Id.Value));
            cancellationToken.ThrowIfCancellationRequested();

            // Update the records we have
            var localResult = Repository.GetByServerIds(serverIds);
            if (localResult.Failure) return false;
            var locals = localResult.Payload;
            cancellationToken.ThrowIfCancellationRequested();

            // Check for missing records
            var missingServerIds = new HashSet<long>(serverIds.Except(locals.Select(l => l.ServerId.Value)));
            // Deferred query: MapToLocal runs when Insert enumerates it, so a waypoint lookup
            // failure in MapToLocal throws from inside Insert rather than returning a failed
            // result.
            var localsToCreate = items
                .Where(i => missingServerIds.Contains(i.Id.Value))
                .Select(i => MapToLocal(i));

            if (localsToCreate.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var result = Repository.Insert(localsToCreate);
                if (result.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(result, $"Failed to save locally missing records");
                }
            }

            // Update the records we already have
            foreach (var local in locals)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Single throws if the server sent the same id twice, which aborts the whole save
                // after new records were already inserted.
                var remote = items.Single(p => p.Id != null && p.Id == local.ServerId);

                //if the saved record already matches or has newer data, ignore
                if (DateTimeOffset.Parse(local.LastUpdatedDto, CultureInfo.InvariantCulture) >= remote.LastUpdated)
                {
                    continue;
                }

                MapToLocal(remote, local);
                var result = Repository.Update(local);

                if (result.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(result, $"Failed to updated record for ServerId {remote.Id.Value}");
                }
            }

            // False means at least one insert or update failed; records saved before the failure
            // stay saved.
            return success;
        }
        #endregion
        protected override ServiceResult<Participant[]> GetLocalItemsToSync()
        {
            return Repository.GetParticipantsToSync();
        }

        protected override Task<ApiServiceResult<ParticipantModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedParticipation(lastSync, cancelToken);
        }

        /// <summary>
        /// Participations are not tied to a trip, so there is never a local trip id to report.
        /// </summary>
        protected override int? LocalTripId(Participant l)
        {
            return null;
        }

        /// <summary>
        /// Send an item to the server
        /// </summary>
        /// <param name="item">The item to send</param>
        /// <returns>Returns an ApiServiceResult that was a success or there was a error sendding to the server.
        /// StatusCode to determine next step:
        ///  - If 200, means call was successful and there will be no need to override the local copy, change should_sync to false.
        ///  - If 201, means call was successful new trip server Id will be on the trip model returned, save local and change should_sync to false.
        ///  - If 409, means call failed due to a conflict, there will be a new record on the object to save copy locally and change should_sync to false. 
        /// </returns>
        protected override async Task<ApiServiceResult> SendItemToServer(Participant item, CancellationToken cancelToken)
        {
            var waypointServerIds = new List<long>();

            // Each catch must already exist on the server, since only server waypoint ids are
            // sent. Waypoints that fail to load are dropped from the list without stopping the
            // upload.
            foreach (var catchWaypointId in item.CatchWaypoints)
            {
                var waypointResult = _waypointRepository.Get(catchWaypointId);
                if (waypointResult.Success)
                {
                    if (!waypointResult.Payload.ServerId.HasValue)
                    {
                        // A catch waypoint with no server id yet stops the upload, and the result
                        // is still OK. ShouldSync stays true, so the participation is tried again
                        // on a later sync once the waypoint has been uploaded.
                        return ApiServiceResult.IsSuccess(System.Net.HttpStatusCode.OK);
                    }
                    else
                    {
                        waypointServerIds.Add(waypointResult.Payload.ServerId.Value);
                    }
                }
            }
            



            // Kept so the server id can be restored if saving locally fails, leaving the record to
            // be uploaded again.
            var oldServerId = item.ServerId;

            var result = await ApiService.SaveParticipation(item, waypointServerIds, cancelToken)
                .ConfigureAwait(false);

            //FAIL - if not 409
            if (result.Failure && result.StatusCode != System.Net.HttpStatusCode.Conflict)
            {
                return ApiServiceResult.From(result);
            }
            //409, map new record as item to use to override local copy 
            else if (result.StatusCode == System.Net.HttpStatusCode.Conflict)
            {
                // On a conflict the server's copy replaces the local one. The server data is mapped
                // onto item, so the local identity is kept for SaveAfterUpload.
                MapToLocal(result.Payload, item);
            }
            //OK or 201, then assume server ID of result is new server ID (could have been 200 for latest settings)
            else if (item.ServerId == null)
                item.ServerId = result.Payload.Id;

            //in any of the 3 success cases (OK, Created, or Conflict) treat as sync'd
            item.ShouldSync = false;

            // Runs after ShouldSync is cleared, so a successful save marks the record as synced in
            // the database.
            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                item.ShouldSync = true;
                item.ServerId = oldServerId;
                return ApiServiceResult.From(localSaveResult);
            }
            else
            {
                return ApiServiceResult.IsSuccess(System.Net.HttpStatusCode.OK);
            }
        }

        protected override ServiceResult UpdateLocalRecord(Participant item)
        {
            return Repository.Update(item);
        }

        #region Mapping
        private Participant MapToLocal(ParticipantModel model)
        {
            var tmp = new Participant();
            MapToLocal(model, tmp);
            return tmp;
        }

        private void MapToLocal(ParticipantModel model, Participant participant)
        {
            participant.ServerId = model.Id.Value;
            // Each date is stored twice: Ticks for sorting and querying, and a millisecond string
            // that the download step parses back for its LastUpdated check.
            participant.Completed = model.Completed?.Ticks;
            participant.CompletedDto = model.Completed?.ToStringWithMs();
            participant.Created = model.Created.Ticks;
            participant.CreatedDto = model.Created.ToStringWithMs();
            participant.TournamentId = model.TournamentId;
            participant.LastUpdated = model.LastUpdated.Ticks;
            participant.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            participant.Deleted = model.Deleted?.Ticks;
            participant.DeletedDto = model.Deleted?.ToStringWithMs();
            participant.CompletionPercent = model.CompletionPercent;

            // Only waypoints already stored locally are found, so catches the device has not
            // downloaded yet are left out of CatchWaypoints.
            var catchWaypointResult = _waypointRepository.GetByServerIds(model.CatchWaypointIds.ToList());
            if (catchWaypointResult.Failure)
            {
                throw new SyncParticipantsException($"Error in MapToLocal: {catchWaypointResult.FailureMessage}");
            }
            participant.CatchWaypoints = catchWaypointResult.Payload.Select(w => w.Id).ToList();
        }

        #endregion

        private class SyncParticipantsException : Exception
        {
            public SyncParticipantsException(string message) : base(message)
            {
            }
        }
    }
}
