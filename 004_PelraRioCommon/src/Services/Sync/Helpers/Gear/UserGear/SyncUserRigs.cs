/*
 * Supplies the rig-specific steps to SyncBase: fetching server changes since the last sync,
 * picking local rows marked for sync, uploading one rig, and writing downloaded rigs to the local
 * table. An upload is refused until every part the rig names exists locally with a server id; the
 * rig then stores the server's id and clears ShouldSync. A download first maps every referenced
 * gear server id to a local id in one query, then inserts unknown rigs in one batch and updates
 * known ones only when the server copy is newer. Image URLs from downloaded rigs are queued with
 * ImageSyncService for the signed-in user.
 */
using JalvoTro.Web.Api.Models.UserGear;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.LocalStorage.Repository;

namespace PelraRio.Common.Services.Sync.Helpers.Gear.UserGear
{
    /// <summary>
    /// Syncs the user's rigs in both directions. The server names a rig's rod, reel and line by
    /// their server ids, the local table by their local ids, so both directions translate them
    /// through the user gear table. User gear therefore has to sync first.
    /// </summary>
    public class SyncUserRigs : SyncBase<UserRigModel, LocalStorage.Models.UserGear.UserRig, UserRigRepository, long>
    {
        private readonly UserGearRepository _userGearRepository;
        private readonly ImageSyncService _imageSyncService;

        public SyncUserRigs()
        {
            // Both dependencies come from the MvvmCross container at construction, so a null
            // resolution throws here rather than during the first sync.
            _userGearRepository = Mvx.IoCProvider.Resolve<UserGearRepository>()
                                  ?? throw new ArgumentNullException(nameof(UserGearRepository));
            _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>() ?? throw new ArgumentNullException(nameof(ImageSyncService));
        }

        protected override Task<ApiServiceResult<UserRigModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedUserRigs(lastSync, cancelToken);
        }

        protected override ServiceResult<LocalStorage.Models.UserGear.UserRig[]> GetLocalItemsToSync()
        {
            return Repository.GetItemsToSync();
        }

        /// <summary>
        /// Rigs have no trip, so no trip id is reported.
        /// </summary>
        protected override int? LocalTripId(LocalStorage.Models.UserGear.UserRig l)
        {
            return default;
        }

        /// <summary>
        /// A rig whose rod, reel or line has not reached the server yet stays queued, so the
        /// server never gets a rig with a part missing.
        /// </summary>
        protected override async Task<ApiServiceResult> SendItemToServer(LocalStorage.Models.UserGear.UserRig userRig, CancellationToken cancelToken)
        {
            // Only the parts the rig actually has are looked up; a rig with no rod, reel or line
            // yields an empty list and expects zero records below.
            var partIds = new[] { userRig.UserRodId, userRig.UserReelId, userRig.UserLineId }
                .Where(i => i.HasValue).Select(i => i.Value).ToArray();
            var partsResult = _userGearRepository.Get(partIds);
            if (partsResult.Failure)
            {
                return ApiServiceResult.From(partsResult);
            }

            var parts = partsResult.Payload;
            // Comparing against the distinct count lets a gear id named twice count once: ids {4,
            // 4, 9} expect two records. Fewer records mean a part is gone locally, and a null
            // ServerId means it is not uploaded; either way the rig waits for a later pass.
            if (parts.Length != partIds.Distinct().Count() || parts.Any(p => p.ServerId == null))
            {
                return ApiServiceResult.IsFailure("rig gear not uploaded yet");
            }

            // Finds a fetched part by its local id; a null id matches nothing and yields null.
            LocalStorage.Models.UserGear.UserGear Part(int? id) => parts.FirstOrDefault(p => p.Id == id);

            var apiResult = await ApiService.SaveUserRig(userRig, Part(userRig.UserRodId), Part(userRig.UserReelId), Part(userRig.UserLineId), cancelToken);
            if (apiResult.Failure)
            {
                return ApiServiceResult.From(apiResult);
            }

            // A zero id is returned as a failure before ShouldSync is cleared, so the rig stays
            // marked for upload.
            if (apiResult.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }

            // An existing server id is kept; only a first upload takes the id the server returned.
            if (userRig.ServerId == null)
            {
                userRig.ServerId = apiResult.Payload.Id;
            }

            // Cleared before saving so the stored row is no longer marked for upload.
            userRig.ShouldSync = false;

            // The upload counts as successful only if SaveAfterUpload succeeds.
            return ApiServiceResult.From(await SaveAfterUpload(userRig));
        }

        protected override ServiceResult UpdateLocalRecord(LocalStorage.Models.UserGear.UserRig item)
        {
            return Repository.Update(item);
        }

        private void MapToLocal(UserRigModel model, LocalStorage.Models.UserGear.UserRig local, IReadOnlyDictionary<long, int> localGearIds)
        {
            // Yields null when the server names no part or that gear is not on this device yet, so
            // a rig can be stored with some parts unset.
            int? LocalGearId(long? serverId) =>
                serverId.HasValue && localGearIds.TryGetValue(serverId.Value, out var id) ? id : (int?)null;

            local.CreatedDto = model.Created?.ToString(CultureInfo.InvariantCulture);
            // Deleted is stored twice, as ticks and as invariant-culture text; both stay null for
            // a rig that is not deleted.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
            local.ImageUrl = model.ImageUrl;
            local.LastUpdated = model.LastUpdated.Ticks;
            // SaveItemsLocal parses this text back to compare the local copy against the server's
            // LastUpdated.
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            local.Name = model.Name;
            local.Notes = model.Notes;
            local.ServerId = model.Id;
            // A row written from server data already matches the server, so it is not queued for
            // upload.
            local.ShouldSync = false;
            local.UserId = model.UserId;
            local.UserRodId = LocalGearId(model.UserRodId);
            local.UserReelId = LocalGearId(model.UserReelId);
            local.UserLineId = LocalGearId(model.UserLineId);
        }

        /// <summary>
        /// Inserts rigs new to this device and updates those the server changed after the local
        /// copy; a local copy as new or newer is kept.
        /// </summary>
        public override bool SaveItemsLocal(IEnumerable<UserRigModel> items, CancellationToken cancellationToken)
        {
            // Rigs without a server id cannot be matched or stored by server id, so they are
            // ignored.
            var remoteItems = items.Where(i => i.Id.HasValue).ToArray();
            var success = true;

            // The gear ids of all rigs are gathered so one query resolves them, instead of one
            // query per rig.
            var gearServerIds = remoteItems
                .SelectMany(i => new[] { i.UserRodId, i.UserReelId, i.UserLineId })
                .Where(i => i.HasValue).Select(i => i.Value).Distinct().ToArray();
            var localGear = new Dictionary<long, int>();
            if (gearServerIds.Any())
            {
                var gearResult = _userGearRepository.GetByServerIds(gearServerIds);
                if (gearResult.Failure)
                {
                    // Returns before any rig is written, so a failed gear lookup leaves the local
                    // table unchanged.
                    return false;
                }

                foreach (var gear in gearResult.Payload)
                {
                    // Maps server id to local id, the direction MapToLocal needs.
                    localGear[gear.ServerId.Value] = gear.Id;
                }
            }

            cancellationToken.ThrowIfCancellationRequested();
            var localRecordsResult = Repository.GetByServerIds(remoteItems.Select(i => i.Id.Value).Distinct().ToArray());
            if (localRecordsResult.Failure)
            {
                return false;
            }

            // Local rows keyed by server id; any remote rig missing here is new to the device.
            var matchingLocal = localRecordsResult.Payload.ToDictionary(l => l.ServerId.Value);

            var newRecords = new List<LocalStorage.Models.UserGear.UserRig>();
            foreach (var remote in remoteItems)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (!matchingLocal.TryGetValue(remote.Id.Value, out var local))
                {
                    local = new LocalStorage.Models.UserGear.UserRig();
                    MapToLocal(remote, local, localGear);
                    newRecords.Add(local);
                    continue;
                }

                // The local copy wins ties: with local 10:00:00.500 and remote 10:00:00.400, or
                // with equal times, the row is not touched.
                if (DateTimeOffset.Parse(local.LastUpdatedDto, CultureInfo.InvariantCulture) >= remote.LastUpdated)
                {
                    continue;
                }

                MapToLocal(remote, local, localGear);
                var updateResult = Repository.Update(local);
                if (updateResult.Failure)
                {
                    // A failed update is logged and the loop carries on, so the remaining rigs
                    // still sync and only the return value reports the failure.
                    success = false;
                    LoggingService.LogServiceResult(updateResult, $"failed to update existing local record to {nameof(UserRigRepository)}");
                }
            }

            if (newRecords.Any())
            {
                // New rigs are inserted in one batch after the loop, so an insert failure affects
                // only new rigs, not updates already made.
                var insertResult = Repository.Insert(newRecords);
                if (insertResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(insertResult, $"failed to save missing local record to {nameof(UserRigRepository)}");
                }
            }

            // Every remote rig with an image URL is queued, including rigs skipped because they
            // were not newer.
            foreach (var imageUrl in remoteItems.Select(i => i.ImageUrl).Where(i => !string.IsNullOrWhiteSpace(i)))
            {
                // The signed-in user id must parse as a GUID, or Guid.Parse throws here after the
                // rows are already saved.
                _imageSyncService.AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(LoginManager.UserId), imageUrl));
            }

            return success;
        }
    }
}
