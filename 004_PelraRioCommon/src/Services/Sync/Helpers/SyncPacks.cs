/*
 * Pulls pack records down from the server into local storage and rebuilds each saved pack's
 * waypoint links; packs never go from local storage to the server. SaveItemsLocal splits the
 * received packs into two groups. Packs with no local row are inserted. Packs that already exist
 * are overwritten only when the server copy is newer. Each written group then goes through
 * SavePackWaypoints, which reads the packs back for their local ids, deletes their existing
 * pack-waypoint rows and inserts new rows that translate server waypoint ids into local ones. The
 * referenced waypoints must therefore already be stored locally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Pack.V2;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Packs;
using PelraRio.LocalStorage.Repository;
using MvvmCross;

namespace PelraRio.Common.Services.Sync.Helpers
{
    public class SyncPacks : SyncBase<PackModel, Pack, PackRepository, Guid>
    {
        protected readonly WaypointRepository _waypointRepository;
        protected readonly PackWaypointRepository _packWaypointRepository;

        public SyncPacks() : base()
        {
            // Both repositories are resolved from the MvvmCross IoC container, so they must be
            // registered before this constructor runs; a null resolve throws here.
            this._waypointRepository = Mvx.IoCProvider.Resolve<WaypointRepository>() ?? throw new ArgumentNullException("WaypointRepository");
            this._packWaypointRepository = Mvx.IoCProvider.Resolve<PackWaypointRepository>() ?? throw new ArgumentNullException("PackWaypointRepository");
        }

        public override bool SaveItemsLocal(IEnumerable<PackModel> items, CancellationToken cancellationToken)
        {
            // Materialised once because items is enumerated many times below: for the id set, the
            // missing filter, the waypoint selection and each Single lookup.
            items = items.SafeToArray();
            bool result = true;
            var itemsServerIds = new HashSet<Guid>(items.Select(i => i.Id));
            cancellationToken.ThrowIfCancellationRequested();

            // Find local records that match the received items. This finds and update local records that were modified server-side
            var matchingLocalResult = Repository.GetByServerIds(itemsServerIds);

            // A failed lookup aborts the whole save before anything is written, and nothing is
            // logged.
            if (matchingLocalResult.Failure)
            {
                return false;
            }

            var matchingLocal = matchingLocalResult.Payload;

            // Find  items that do not have match local records
            cancellationToken.ThrowIfCancellationRequested();
            var matchingLocalServerIds = matchingLocal.Select(l => l.ServerId).ToArray();
            // Example: received ids {A, B, C} with only A stored locally gives missing {B, C}.
            var missingServerIds = new HashSet<Guid>(itemsServerIds.Where(s => !matchingLocalServerIds.Contains(s)));
            // This is a deferred query, so every enumeration (Any, Insert, and each Any inside the
            // filter below) maps the models again into new Pack objects.
            var missingLocal = items.Where(i => missingServerIds.Contains(i.Id)).Select(i => MapToLocal(i));
            
            // Save new records
            if (missingLocal.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var saveNewResult = Repository.Insert(missingLocal);

                // An insert failure is logged and clears result, but waypoint linking is still
                // attempted.
                if (saveNewResult.Failure)
                {
                    result = false;
                    LoggingService.LogServiceResult(saveNewResult, $"Failed to save locally missing Pack records. {saveNewResult.FailureMessage}");
                }
                
                // Picks the received models whose Id belongs to a newly inserted pack, that is,
                // those in missingServerIds.
                result &= SavePackWaypoints(items.Where(i => missingLocal.Any(l => l.ServerId == i.Id)).ToArray());
            }

            // Update matching records
            foreach (var local in matchingLocal)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Received items must have distinct Ids, because Single throws when two share one.
                var updatedItem = items.Single(p => p.Id == local.ServerId);

                // The stored LastUpdatedDto string is parsed and compared with the server time.
                // When the local copy is equal or newer, both the pack and its waypoint links are
                // left untouched.
                if (DateTimeOffset.Parse(local.LastUpdatedDto, CultureInfo.InvariantCulture) >= updatedItem.LastUpdated) continue;

                // Overwrites the fields of the existing row in place, so its local Id and ServerId
                // are kept.
                MapToLocal(updatedItem, local);
                var updateResult = Repository.Update(local);

                if (updateResult.Failure)
                {
                    result = false;
                    LoggingService.LogServiceResult(updateResult, $"Failed to updated record for ServerId {updatedItem.Id}");
                }

                result &= SavePackWaypoints(new PackModel[]{updatedItem});
            }
            
            return result;
        }

        /// <summary>
        /// Replaces the waypoint links of the given packs and returns false at the first failing
        /// step after logging it. Because delete runs before insert, a later failure leaves those
        /// packs with no links.
        /// </summary>
        private bool SavePackWaypoints(IEnumerable<PackModel> items)
        {
            // The packs are read back to obtain the local Ids assigned by the insert.
            var localResult = Repository.GetByServerIds(items.Select(l => l.Id).ToArray());

            if (localResult.Failure)
            {
                LoggingService.LogServiceResult(localResult, "Failed to lookup Pack records after insert");
                return false;
            }
            var packLocalIds = localResult.Payload.Select(p => p.Id).ToArray();
            
            // First, delete all pack_waypoints for the new packs
            var deleteResult = _packWaypointRepository.DeleteAllForPackIds(packLocalIds);
            if (deleteResult.Failure)
            {
                LoggingService.LogServiceResult(deleteResult, "Failed to delete all PackWaypoints");
                return false;
            }
            
            // ServerId.Value assumes every row found by server id has one; ToDictionary throws if
            // two local packs share a ServerId.
            var packLocalIdsByServerId = localResult.Payload.ToDictionary(p => p.ServerId.Value, p => p.Id);
            var packWaypointIdsByServerId = items.ToDictionary(i => i.Id, i => i.WaypointIds);
            var waypointIdsForPacks = items.SelectMany(l => l.WaypointIds).ToArray();
            var waypointLocalResult = _waypointRepository.GetByServerIds(waypointIdsForPacks);
            
            if (waypointLocalResult.Failure)
            {
                LoggingService.LogServiceResult(waypointLocalResult, "Failed to lookup waypoints referenced by new pack records");
                return false;
            }
            // A waypoint server id referenced by a pack but absent locally makes the indexer below
            // throw KeyNotFoundException.
            var waypointLocalIdsByServerId = waypointLocalResult.Payload.ToDictionary(p => p.ServerId.Value, p => p.Id);

            var packWaypoints = new List<PackWaypoint>();
            foreach (var kvp in packWaypointIdsByServerId)
            {
                // Example: pack P (local 7) listing waypoints W1 and W2 (local 3 and 5) yields
                // rows (7, 3) and (7, 5).
                packWaypoints.AddRange(kvp.Value.Select(wid => new PackWaypoint
                {
                    PackId = packLocalIdsByServerId[kvp.Key],
                    WaypointId = waypointLocalIdsByServerId[wid]
                }).ToArray());
            }

            var pwInsertResult = _packWaypointRepository.Insert(packWaypoints);
            if (pwInsertResult.Failure)
            {
                LoggingService.LogServiceResult(pwInsertResult, "Failed to save locally missing Pack Waypoint records");
                return false;
            }

            return true;
        }

        private Pack MapToLocal(PackModel model)
        {
            var local = new Pack { ServerId = model.Id };

            MapToLocal(model, local);

            return local;
        }

        private void MapToLocal(PackModel model, Pack data)
        {
            data.CenterLat = (double)model.Latitude;
            data.CenterLon = (double)model.Longitude;
            data.AuthorId = model.AuthorId;
            data.Name = model.Name;
            data.Notes = model.Notes;
            
            // Each timestamp is stored both as ticks and as a string; SaveItemsLocal parses
            // LastUpdatedDto to decide whether an update is newer.
            data.Created = model.Created.Ticks;
            data.CreatedDto = model.Created.ToStringWithMs();
            
            data.LastUpdated = model.LastUpdated.Ticks;
            data.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            // A null Deleted leaves both deletion fields null.
            data.Deleted = model.Deleted?.Ticks;
            data.DeletedDto = model.Deleted?.ToStringWithMs();

            // Set to false for every record written from server data.
            data.ShouldSync = false;
        }

        protected override ServiceResult UpdateLocalRecord(Pack item)
        {
            return Repository.Update(item);
        }

        protected override async Task<ApiServiceResult<PackModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return await ApiService.GetNewOrUpdatedPacks(lastSync, cancelToken);
        }

        protected override int? LocalTripId(Pack l)
        {
            // Packs are not tied to a trip.
            return null;
        }

        protected override ServiceResult<Pack[]> GetLocalItemsToSync()
        {
            // Currently, local pack creation is not supported. We never need to sync local records to the server.
            return ServiceResult<Pack[]>.IsSuccess(new Pack[0]);
        }

        protected override Task<ApiServiceResult> SendItemToServer(Pack item, CancellationToken cancelToken)
        {
            throw new NotSupportedException("Local pack records are never sent to the server.");
        }
    }
}
