/*
 * Keeps user gear records in step between the remote API and local storage, in both directions, on
 * top of SyncBase. On download, GetRemoteItems fetches records changed since the last sync, and
 * SaveItemsLocal inserts those with no local match, updates local ones whose remote copy is newer,
 * rewrites their property values and registers their images with the image sync service. On
 * upload, SendItemToServer sends a local record with its properties, stores the returned server
 * id, clears ShouldSync and saves. Gear rows go through the base Repository, while property values
 * go through a separate property repository keyed by the local gear Id.
 */
using JalvoTro.Web.Api.Models.Gear;
using JalvoTro.Web.Api.Models.UserGear;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers.Gear.UserGear
{
    public class SyncUserGear : SyncBase<UserGearModel, LocalStorage.Models.UserGear.UserGear, UserGearRepository, long>
    {
        readonly UserGearPropertyRepository _userGearPropertyRepository;
        private readonly ImageSyncService _imageSyncService;

        public SyncUserGear()
        {
            // Both dependencies are resolved from the MvvmCross container when the object is
            // built, so they must be registered before then; a null resolution throws here.
            _userGearPropertyRepository = Mvx.IoCProvider.Resolve<UserGearPropertyRepository>()
                                         ?? throw new ArgumentNullException(nameof(UserGearPropertyRepository));
            _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>() ?? throw new ArgumentNullException(nameof(ImageSyncService));
        }
        
        protected override Task<ApiServiceResult<UserGearModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedUserGear(lastSync, cancelToken);
        }

        /// <summary>
        /// Copies server fields onto an existing local row, leaving its local Id untouched.
        /// ShouldSync is cleared so downloaded data is not uploaded again. Deleted is stored both
        /// as ticks and as text, and both are null when the record is not deleted.
        /// </summary>
        protected void MapToLocal(UserGearModel model, LocalStorage.Models.UserGear.UserGear local)
        {
            local.CreatedDto = model.Created?.ToString(CultureInfo.InvariantCulture);
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
            local.GearFamilyId = model.GearFamilyId;
            local.GearItemId = model.GearItemId;
            local.ImageUrl = model.ImageUrl;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            local.Notes = model.Notes;
            local.ServerId = model.Id;
            local.ShouldSync = false;
            local.UserId = model.UserId;
            local.DeviceId = model.DeviceId?.ToUpper();
        }

        /// <summary>
        /// Each property row points at localId, so this must receive the Id of the saved local gear
        /// row, not the server Id.
        /// </summary>
        private UserGearPropertyValue[] MapPropertiesToLocal(long localId, UserGearModel userGearModel)
        {
            return userGearModel.Properties.Select(m => new UserGearPropertyValue
            {
                UserGearId = localId,
                Key = m.Key,
                Value = m.Value
            }).ToArray();
        }
        
        protected override ServiceResult<LocalStorage.Models.UserGear.UserGear[]> GetLocalItemsToSync()
        {
            return Repository.GetItemsToSync();
        }

        /// <summary>
        /// User gear is not tied to a trip, so this always returns null.
        /// </summary>
        protected override int? LocalTripId(LocalStorage.Models.UserGear.UserGear l)
        {
            return default;
        }

        /// <summary>
        /// Each early return happens before SaveAfterUpload, so a failed property load, upload or
        /// zero id leaves the record flagged for the next sync.
        /// </summary>
        protected override async Task<ApiServiceResult> SendItemToServer(LocalStorage.Models.UserGear.UserGear userGear, CancellationToken cancelToken)
        {
            var getPropsResult = _userGearPropertyRepository.GetPropertiesForUserGear(userGear.Id);
            if (getPropsResult.Failure)
            {
                return ApiServiceResult.From(getPropsResult);
            }
            
            var apiResult = await ApiService.SaveUserGear(userGear, getPropsResult.Payload, cancelToken);
            if (apiResult.Failure)
            {
                return ApiServiceResult.From(apiResult);
            }

            if (apiResult.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }

            // An existing ServerId is kept, and the returned id is used only for a record the
            // server has not seen before.
            if (userGear.ServerId == null)
            {
                userGear.ServerId = apiResult.Payload.Id;
            }
            
            userGear.ShouldSync = false;
            
            return ApiServiceResult.From(await SaveAfterUpload(userGear));
        }

        protected override ServiceResult UpdateLocalRecord(LocalStorage.Models.UserGear.UserGear item)
        {
            return base.Repository.Update(item);
        }

        protected LocalStorage.Models.UserGear.UserGear MapToLocal(UserGearModel model)
        {
            var local = new LocalStorage.Models.UserGear.UserGear();
            MapToLocal(model, local);
            return local;
        }

        /// <summary>
        /// Returns false only when the initial lookup fails; later insert or update failures are
        /// logged, clear success, and processing continues.
        /// </summary>
        public override bool SaveItemsLocal(IEnumerable<UserGearModel> items, CancellationToken cancellationToken)
        {
            // Materialised once because the items are enumerated several times below.
            items = items.SafeToArray();
            
            var success = true;
            var remoteServerIds = new HashSet<long>(items.Select(p => Convert.ToInt64(p.Id)).ToArray());
            
            cancellationToken.ThrowIfCancellationRequested();
            var localRecordsResult = Repository.GetByServerIds(remoteServerIds.ToArray());
            if (localRecordsResult.Failure)
            {
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();
            var matchingLocal = localRecordsResult.Payload;
            // Remote ids with no local row. For example, remote ids {5, 7} with only 5 stored
            // locally gives {7}, and that record is inserted below.
            var missingServerIds = new HashSet<long>(
                remoteServerIds
                    .Where(s => !matchingLocal.Any(l => l.ServerId == s))
                    .ToArray());

            var missingRemote = items
                .Where(p => missingServerIds.Contains(Convert.ToInt64(p.Id)))
                .ToArray();

            var savedRecords = missingRemote.Select(i => MapToLocal(i)).ToArray();

            if (savedRecords.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var insertResult = Repository.Insert(savedRecords);
                if (insertResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(insertResult, $"failed to save missing local record to {nameof(UserGearRepository)}");
                }
                else
                {
                    var savedProps = new List<UserGearPropertyValue>();
                
                    // Properties are inserted only after the gear rows, because
                    // MapPropertiesToLocal needs each new row's local Id. Each row is paired with
                    // its source model through ServerId.
                    foreach (var item in savedRecords)
                    {
                        savedProps.AddRange(MapPropertiesToLocal(item.Id, items.Single(l => l.Id == item.ServerId)));
                    }

                    var insertPropsResult = _userGearPropertyRepository.Insert(savedProps);
                    if (insertPropsResult.Failure)
                    {
                        success = false;
                        LoggingService.LogServiceResult(insertPropsResult, $"failed to save missing local record properties to {nameof(UserGearRepository)}");                    
                    }
                    
                    // The images of the new records are registered as expected files under the
                    // logged-in user's id, which is parsed as a Guid.
                    var filesToSave = savedRecords.Select(m =>
                        new MediaDescriptor(Guid.Parse(LoginManager.UserId), m.ImageUrl)).ToList();
                    filesToSave.ForEach(_imageSyncService.AddExpectedUserMediaFile);
                }
            }
            
            foreach (var local in matchingLocal)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var remote = items.Single(p => Convert.ToInt64(p.Id) == local.ServerId);
                
                // Last-writer-wins on timestamps: the stored text written by ToStringWithMs is
                // parsed back and compared with the remote time. Local 10:05 against remote 10:00
                // skips the record, an equal time also skips it, and only a strictly newer remote
                // copy is applied.
                if (DateTimeOffset.Parse(local.LastUpdatedDto, CultureInfo.InvariantCulture) >= remote.LastUpdated)
                {
                    continue;
                }

                // Overwrites the fields in place, keeping the local Id so existing property rows
                // stay linked.
                MapToLocal(remote, local);
                
                var updateResult = Repository.Update(local);
                if (updateResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(updateResult, $"failed to update existing local record to {nameof(UserGearRepository)}");
                    // A failed row update skips the property replacement and image registration
                    // for that record.
                    continue;
                }

                var savedProps = MapPropertiesToLocal(local.Id, remote);
                // Replaces the whole set of property values for this gear with the remote set,
                // rather than merging them.
                var updatePropsResult = _userGearPropertyRepository.Replace(local.Id, savedProps);
                if (updatePropsResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(updatePropsResult, $"failed to update local record properties to {nameof(UserGearRepository)}");
                }
                
                _imageSyncService.AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(LoginManager.UserId), local.ImageUrl));
            }

            return success;
        }
    }
}
