/*
 * Synchronizes waypoints, and the catch records attached to catch-type waypoints, between local
 * storage and the server API by filling in the hooks of SyncBase. On upload, SendItemToServer
 * looks up the server ids of the waypoint's trip, weather and gear in local repositories and stops
 * if any is not yet on the server. It then posts either a catch or a plain waypoint and writes the
 * returned server id back. On download, SaveWaypointsLocal maps server trip ids to local ones,
 * then inserts models that have no local row and overwrites local rows that are older. Both paths
 * go through StoreWaypointFromModel, which builds fields with FromPin and keeps the catch row
 * consistent with the waypoint type. Gear references are translated between local and server ids
 * in both directions, and downloaded photos are registered with the image sync service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models.Catch;
using JalvoTro.Web.Api.Models.Waypoint;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Data;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Trips;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Services.Sync.Helpers
{
    /// <summary>
    /// The generic arguments bind the base sync loop to the server WaypointModel, the local
    /// Waypoint row, WaypointRepository and a long key. Repository, ApiService, TripRepository and
    /// LoggingService are used below but not declared in this class, so they are reached through
    /// the base class.
    /// </summary>
    public class SyncWaypoints : SyncBase<WaypointModel, LocalStorage.Models.Waypoint, WaypointRepository, long>
    {
        private readonly IMvxMessenger _messenger;
        private readonly ICatchRepository _catchRepository;
        private readonly WeatherConditionsRepository _weatherConditionsRepository;
        private readonly UserGearReferenceRepository _userGearReferenceRepository;
        /// <summary>
        /// These four dependencies are resolved from the MvvmCross IoC container as field
        /// initializers, before the constructor body runs, so the container must already have them
        /// registered when a SyncWaypoints is created.
        /// </summary>
        private readonly UserRigRepository _userRigRepository = Mvx.IoCProvider.Resolve<UserRigRepository>();
        private readonly UserGearRepository _userGearRepository = Mvx.IoCProvider.Resolve<UserGearRepository>();
        private readonly WaypointDataService _waypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>();
        private readonly ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();

        public SyncWaypoints(
            IMvxMessenger messenger,
            WeatherConditionsRepository weatherConditionsRepository
        )
        {
            // Only the messenger and the weather repository are injected; the catch and
            // gear-reference repositories are pulled from the container here. A null for any of
            // these four aborts construction with ArgumentNullException.
            _messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            _catchRepository = Mvx.IoCProvider.Resolve<ICatchRepository>()
                               ?? throw new ArgumentNullException(nameof(ICatchRepository));
            _weatherConditionsRepository = weatherConditionsRepository ?? throw new ArgumentNullException(nameof(weatherConditionsRepository));
            _userGearReferenceRepository = Mvx.IoCProvider.Resolve<UserGearReferenceRepository>()
                                           ?? throw new ArgumentNullException(nameof(UserGearReferenceRepository));
        }

        /// <summary>
        /// Asks the server for waypoints created or changed after lastSync and passes the
        /// cancellation token through.
        /// </summary>
        protected override Task<ApiServiceResult<WaypointModel[]>> GetRemoteItems(
            DateTimeOffset lastSync,
            CancellationToken cancelToken
        )
        {
            return ApiService.GetNewOrUpdatedWaypoints(lastSync, cancelToken);
        }

        /// <summary>
        /// Which local rows count as pending upload is decided entirely by
        /// WaypointRepository.GetWaypointsToSync.
        /// </summary>
        protected override ServiceResult<LocalStorage.Models.Waypoint[]> GetLocalItemsToSync()
        {
            return Repository.GetWaypointsToSync();
        }

        /// <summary>
        /// Gives the base class the local trip foreign key of a waypoint; it is null for waypoints
        /// that belong to no trip.
        /// </summary>
        protected override int? LocalTripId(LocalStorage.Models.Waypoint l)
        {
            return l.TripId;
        }

        /// <summary>
        /// Uploads one local waypoint. Every dependency is checked first, and if any is missing or
        /// has no ServerId the call returns before contacting the server. In that case ShouldSync
        /// and ServerId on the waypoint are left as they were.
        /// </summary>
        protected override async Task<ApiServiceResult> SendItemToServer(
            LocalStorage.Models.Waypoint waypoint,
            CancellationToken cancelToken
        )
        {
            // Coordinate any dependent entities that need syncing
            // e.g. trips, gears, weather conditions

            LocalStorage.Models.Trips.Trip trip = null;
            // The server needs the trip's server id, so a waypoint cannot go up before its trip
            // has been synced. A failed lookup or a trip without ServerId ends the upload here.
            if (waypoint.TripId != null)
            {
                var tripResult = TripRepository.GetTrip(waypoint.TripId.Value);
                if (tripResult.Failure || tripResult.Payload.ServerId == null)
                    return ApiServiceResult.From(tripResult);

                trip = tripResult.Payload;
            }

            LocalStorage.Models.WeatherConditions weather = null;
            // Weather is resolved only for waypoints that were never uploaded (no ServerId); for
            // updates it stays null. An id of 0 is treated as "no weather" and cleared on the
            // waypoint itself, so the cleared value is what SaveAfterUpload stores later.
            if (waypoint.ServerId == null && waypoint.WeatherConditionId != null)
            {
                if (waypoint.WeatherConditionId == 0)
                    waypoint.WeatherConditionId = null;
                else
                {
                    var weatherResult = _weatherConditionsRepository.GetWeatherConditions(waypoint.WeatherConditionId
                                                                                              .Value);
                    if (weatherResult.Failure || weatherResult.Payload.ServerId == null)
                        return ApiServiceResult.From(weatherResult);

                    weather = weatherResult.Payload;
                }
            }

            // The snapshot lists local gear ids, each with a type string, and each must become a
            // server id. Rigs are looked up in UserRigRepository and every other type in
            // UserGearRepository. The type string is passed through unchanged. For example,
            // (UserRig, 3) and (UserLure, 7) whose rows have server ids 40 and 91 yield [(UserRig,
            // 40), (UserLure, 91)].
            var waypointGearResult = _userGearReferenceRepository.GetUserGearSnapshot(waypoint.UserGearSnapshotId);
            if (waypointGearResult.Failure)
                return ApiServiceResult.From(waypointGearResult);

            var waypointGear = waypointGearResult.Payload;
            var serverGearReferences = new List<(string Type, long ServerId)>();
            foreach (var userGearReference in waypointGear)
            {
                long? serverId;
                if (userGearReference.Type == "UserRig")
                {
                    var userRigResult = _userRigRepository.GetById(userGearReference.Id);
                    if (userRigResult.Failure)
                        return ApiServiceResult.From(userRigResult);

                    serverId = userRigResult.Payload.ServerId;
                }
                else
                {
                    var userGearResult = _userGearRepository.Get(userGearReference.Id);
                    if (userGearResult.Failure)
                        return ApiServiceResult.From(userGearResult);

                    serverId = userGearResult.Payload.ServerId;
                }

                // A single gear item not yet on the server aborts the whole upload, and the
                // failure message names its type and local id.
                if (serverId == null)
                    return ApiServiceResult.IsFailure($"{userGearReference.Type} {userGearReference.Id} not yet synced");

                serverGearReferences.Add((userGearReference.Type, serverId.Value));
            }

            // Catch waypoints go through the catch endpoint together with their Catch row. The
            // resulting CatchModelV3 result is converted to the WaypointModel result type so that
            // both branches share the handling below. dataCatch stays null for plain waypoints and
            // is later handed to StoreWaypointFromModel.
            var isCatch = waypoint.WaypointType == WaypointType.Catch;
            LocalStorage.Models.Catch dataCatch = null;

            ApiServiceResult<WaypointModel> apiResult;
            if (isCatch)
            {
                var dataCatchResult = _catchRepository.GetCatchByWaypointId(waypoint.Id);
                if (dataCatchResult.Failure)
                    return ApiServiceResult.From(dataCatchResult);

                dataCatch = dataCatchResult.Payload;
                var saveCatchResult = await ApiService.SaveCatch(dataCatch,
                                                                 waypoint,
                                                                 serverGearReferences,
                                                                 trip,
                                                                 weather,
                                                                 cancelToken);

                apiResult = ApiServiceResult<WaypointModel>.From<CatchModelV3, WaypointModel>(saveCatchResult);
            }
            else
            {
                // Unlike SaveCatch, this call is given no cancellation token.
                apiResult = await ApiService.SaveWaypoint(waypoint,
                                                          serverGearReferences,
                                                          trip,
                                                          weather);
            }
            

            // A 409 Conflict is not returned as an error. It falls through, and its payload is
            // then treated as the server's version of the waypoint.
            if (apiResult.Failure && apiResult.StatusCode != HttpStatusCode.Conflict)
            {
                return ApiServiceResult.From<WaypointModel>(apiResult);
            }
            // A payload id of 0 gives no usable server id. The upload is therefore reported as
            // failed instead of linking the local row to id 0. This check applies to both
            // successful and conflicting responses.
            if (apiResult.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero");
            }

            // On conflict the server's data wins. Its trip server id is mapped to a local trip id,
            // and StoreWaypointFromModel overwrites the local waypoint and catch, including
            // ServerId. For example, payload TripId 55 with a local trip {Id 12, ServerId 55}
            // gives the map {55: 12}, so the waypoint's TripId becomes 12.
            if (apiResult.StatusCode == HttpStatusCode.Conflict)
            {
                var tripServerIds = apiResult.Payload.TripId.HasValue
                                        ? new[] {apiResult.Payload.TripId.Value}
                                        : new long[0];
                var tripsResult = TripRepository.GetTripsByServerIds(tripServerIds);
                if (tripsResult.Failure)
                    return ApiServiceResult.From(tripsResult);

                // ServerId is asserted non-null because the trips were found by server id. Two
                // local trips sharing one server id would make ToDictionary throw.
                var localTripIdsByServerTripIds = tripsResult.Payload.ToDictionary(t => t.ServerId!.Value, t => t.Id);

                var saveResult = StoreWaypointFromModel(apiResult.Payload,
                                                        waypoint,
                                                        dataCatch,
                                                        localTripIdsByServerTripIds);

                if (saveResult.Failure)
                    return ApiServiceResult.From(saveResult);
            }
            else
            {
                // waypoint is updated in StoreWaypointFromModel(), so only need to update if there's a conflict
                waypoint.ServerId = apiResult.Payload.Id;
            }


            // unsync it here so that we don't try to sync it if we need
            // to store it locally
            waypoint.ShouldSync = false;

            // ShouldSync is already false and ServerId is set when the row is saved. If
            // SaveAfterUpload fails, both are reverted in memory so the waypoint looks unsent
            // again, and the failure is returned even though the server accepted the data.
            var localSaveResult = await SaveAfterUpload(waypoint);
            if (localSaveResult.Failure)
            {
                // This is ok
                // The next time we sync, we'll use the new catch id from the server
                // to relink it to the species on the server
                waypoint.ShouldSync = true;
                waypoint.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }

            // The success result carries the server's status code, so an upload resolved through a
            // conflict reports Conflict here.
            return ApiServiceResult.IsSuccess(apiResult.StatusCode);
        }

        /// <summary>
        /// Routes downloaded models into SaveWaypointsLocal, handing over this instance's own
        /// messenger and repositories.
        /// </summary>
        public override bool SaveItemsLocal(IEnumerable<WaypointModel> waypointModels, CancellationToken cancellationToken)
        {
            return SaveWaypointsLocal(_messenger,
                                      TripRepository,
                                      _catchRepository,
                                      Repository,
                                      waypointModels,
                                      cancellationToken);
        }

        /// <summary>
        /// Merges a batch of server waypoints into local storage and returns false if anything
        /// failed. A failed trip or waypoint lookup returns false at once, while a single row that
        /// fails to save is logged and the loop continues. Cancellation is checked between stages
        /// and before each row; it throws OperationCanceledException and leaves rows already
        /// written in place.
        /// </summary>
        public bool SaveWaypointsLocal(
            IMvxMessenger messenger,
            TripRepository tripRepository,
            ICatchRepository catchRepository,
            WaypointRepository waypointRepository,
            IEnumerable<WaypointModel> waypointModels,
            CancellationToken cancellationToken
        )
        {
            var success = true;

            // The input is made into an array by SafeToArray, so the several enumerations below
            // all see the same items.
            waypointModels = waypointModels.SafeToArray();

            cancellationToken.ThrowIfCancellationRequested();

            // get local trips
            var tripServerIdsFromWaypoints = waypointModels
                                             .Where(p => p.TripId.HasValue)
                                             .Select(p => p.TripId!.Value)
                                             .Distinct()
                                             .ToArray();

            // Builds the server-to-local trip id map used by FromPin. Waypoints whose trip has no
            // local row end up with no local TripId.
            var tripsResult = tripRepository.GetTripsByServerIds(tripServerIdsFromWaypoints);

            if (tripsResult.Failure)
                return false;

            var localTripIdsByServerTripIds = tripsResult.Payload.ToDictionary(t => t.ServerId!.Value, t => t.Id);

            cancellationToken.ThrowIfCancellationRequested();

            // get local waypoints

            var waypointServerIds = new HashSet<long>(waypointModels.Select(p => p.Id.GetValueOrDefault()).ToArray());
            // Models without an Id collapse to 0 through GetValueOrDefault, and the HashSet
            // removes repeated ids, so each server id is looked up once.
            var waypointsResult = waypointRepository.GetWaypointsByServerIds(waypointServerIds);

            if (waypointsResult.Failure)
                return false;

            cancellationToken.ThrowIfCancellationRequested();

            var localWaypoints = waypointsResult.Payload;
            var localServerIds =
                new HashSet<long>(localWaypoints.Where(l => l.ServerId.HasValue).Select(l => l.ServerId!.Value));

            // get all remote waypoints that do not have a local record

            var missingServerIds = new HashSet<long>(waypointServerIds.Except(localServerIds));
            // Models whose server id matched no local row are inserted. For example, incoming ids
            // {5, 8, 9} with local rows for 5 and 9 give missingServerIds {8}.
            var missingModels = waypointModels.Where(p => missingServerIds.Contains(p.Id.GetValueOrDefault()))
                                              .ToArray();
            var anyMissingPhoto = false;

            // save new locals 
            foreach (var missingModel in missingModels)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // No existing waypoint or catch is passed, so StoreWaypointFromModel inserts a new
                // waypoint row and, for catch models, a new catch.
                var waypointResult = StoreWaypointFromModel(missingModel,
                                                            null,
                                                            null,
                                                            localTripIdsByServerTripIds);

                if (waypointResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(
                        waypointResult,
                        $"Failed to save missing local record to WaypointRepository (server ID {missingModel.Id})");
                }
                else
                {
                    var waypoint = waypointResult.Payload;
                    // A downloaded photo is registered as an expected media file keyed by the
                    // owner's GUID, so the image sync can fetch it. Guid.Parse throws if OwnerId
                    // is not GUID text, and nothing in this method catches that.
                    if (!string.IsNullOrWhiteSpace(waypoint.OwnerId)
                        && !string.IsNullOrWhiteSpace(waypoint.PhotoFileName))
                    {
                        _imageSyncService.AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(waypoint.OwnerId),
                                                                                       waypoint.PhotoFileName));
                    }
                    // Set for every row that was stored, with or without a photo, so any
                    // successful insert triggers the message below.
                    anyMissingPhoto = true;
                }
            }

            // Pairs each local row with the first incoming model sharing its ServerId. Each local
            // row was fetched by one of these ids, so every group has a model for First to take;
            // if several models share an id, only the first is used.
            foreach (var (local, model) in localWaypoints.GroupJoin(
                         waypointModels,
                         l => l.ServerId,
                         m => m.Id,
                         (l, ms) => (l, ms.First())))
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Newer-wins by time. The local LastUpdated ticks and LastUpdatedDto are turned
                // into a DateTimeOffset and compared with the server's LastUpdated, and rows
                // updated at or after the server's time are left alone. For example, local 10:05
                // against server 10:00 is skipped, while local 09:55 against server 10:00 is
                // overwritten.
                var localUpdated = local.LastUpdated.ToDtoWithOffsetFromDto(local.LastUpdatedDto);
                if (localUpdated >= model.LastUpdated)
                    continue;

                LocalStorage.Models.Catch dataCatch = null;
                // The existing catch is passed on so that StoreWaypointFromModel updates it
                // instead of inserting a second one. It is deleted instead if the server changed
                // the type away from Catch.
                if (local.WaypointType == WaypointType.Catch)
                {
                    var result = catchRepository.GetCatchByWaypointId(local.Id);
                    if (result.Success)
                        // if there's an error, that just means there isn't a catch associated with this waypoint
                        dataCatch = result.Payload;
                }

                // On success the local instance has been overwritten in memory, so the OwnerId and
                // PhotoFileName read below are the server's values.
                var result2 = StoreWaypointFromModel(model,
                                                     local,
                                                     dataCatch,
                                                     localTripIdsByServerTripIds);
                if (result2.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(result2, "failed to update existing local record to WaypointRepository");
                }
                else
                {
                    anyMissingPhoto = true;
                    if (!string.IsNullOrWhiteSpace(local.OwnerId)
                        && !string.IsNullOrWhiteSpace(local.PhotoFileName))
                    {
                        _imageSyncService.AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(local.OwnerId),
                                                                                       local.PhotoFileName));
                    }
                }
            }

            if (anyMissingPhoto)
            {
                // One message is published for the whole batch, only when at least one row was
                // inserted or updated.
                messenger.Publish(new WaypointsLoadedMessage(new object()));
            }

            return success;
        }

        /// <summary>
        /// Builds a new, unsaved local Waypoint from a server model. Times are stored both as ticks
        /// and as text. WeatherConditionId is null, and Id and ShouldSync keep their defaults. Gear
        /// references are converted from server to local ids and saved as a new snapshot through
        /// WaypointDataService, so a snapshot is written even though the returned row itself is not
        /// persisted.
        /// </summary>
        public LocalStorage.Models.Waypoint FromPin(WaypointModel p, IDictionary<long, int> localTripIdsByServerTripIds)
        {
            try
            {
                var newPin = new LocalStorage.Models.Waypoint
                {
                    Deleted = p.Deleted?.Ticks,
                    DeletedDto = p.Deleted?.ToString(CultureInfo.InvariantCulture),
                    LastUpdated = p.LastUpdated.Ticks,
                    LastUpdatedDto = p.LastUpdated.ToStringWithMs(),
                    Latitude = p.Latitude,
                    Longitude = p.Longitude,
                    Notes = p.Notes,
                    OwnerId = p.UserId,
                    PhotoFileName = p.PhotoPath,
                    Pinned = p.IsPinnedToMap,
                    ServerId = p.Id,
                    Timestamp = p.Timestamp.Ticks,
                    TimestampDto = p.Timestamp.ToString(CultureInfo.InvariantCulture),
                    WaypointType = p.Type,
                    WeatherConditionId = null,
                    WaypointSource = (int?)p.WaypointSource,
                    SourceDeviceId = p.SourceDeviceId,
                };

                // When the model has no gear list, UserGearSnapshotId stays unset; an empty list
                // still saves an empty snapshot.
                if (p.CurrentGear != null)
                {
                    var userGear = new List<UserGearReference>();
                    foreach (var gearReference in p.CurrentGear)
                    {
                        // Server type names map to local ones. UserRig stays UserRig, while Lure,
                        // Bait, Fly, Vessel and ConnectedTech become UserLure, UserBait, UserFly,
                        // UserVessel and UserConnectedTech, and all but rigs are looked up in
                        // UserGearRepository. Gear with no local row throws
                        // EntityNotFoundException out of FromPin, so gear must be synced locally
                        // before the waypoints that reference it.
                        switch (gearReference.Type)
                        {
                            case "UserRig":
                                {
                                    var result = _userRigRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference { Id = result.Payload.Id, Type = "UserRig" });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserRig",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            case "Lure":
                                {
                                    var result = _userGearRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference
                                                     {
                                                         Id = result.Payload.Id,
                                                         Type = "UserLure"
                                                     });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserLure",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            case "Bait":
                                {
                                    var result = _userGearRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference
                                                     {
                                                         Id = result.Payload.Id,
                                                         Type = "UserBait"
                                                     });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserBait",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            case "Fly":
                                {
                                    var result = _userGearRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference
                                                     {
                                                         Id = result.Payload.Id,
                                                         Type = "UserFly"
                                                     });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserFly",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            case "Vessel":
                                {
                                    var result = _userGearRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference
                                                     {
                                                         Id = result.Payload.Id,
                                                         Type = "UserVessel"
                                                     });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserVessel",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            case "ConnectedTech":
                                {
                                    var result = _userGearRepository.GetByServerId(gearReference.Id);
                                    if (result.Success)
                                    {
                                        userGear.Add(new UserGearReference
                                                     {
                                                         Id = result.Payload.Id,
                                                         Type = "UserConnectedTech"
                                                     });
                                        break;
                                    }

                                    throw new EntityNotFoundException("UserConnectedTech",
                                                                      gearReference.Id,
                                                                      result.FailureMessage);
                                }
                            // An unrecognized type name adds nothing to the snapshot.
                            default:
                                Debugger.Break();
                                break;
                        }
                    }

                    // The returned id is what links the waypoint to the snapshot just saved.
                    var userGearSnapshotId = _waypointDataService.SaveUserGearSnapshot(new GearSnapshot { AllGear = userGear });
                    newPin.UserGearSnapshotId = userGearSnapshotId;
                }

                // A trip the device doesn't have locally leaves TripId null instead of failing.
                if (p.TripId != null
                    && localTripIdsByServerTripIds.ContainsKey(p.TripId.Value))
                    newPin.TripId = localTripIdsByServerTripIds[p.TripId.Value];

                return newPin;
            }
            catch (Exception _)
            {
                throw;
            }
        }

        /// <summary>
        /// Lets the base class persist a local row through a plain repository update.
        /// </summary>
        protected override ServiceResult UpdateLocalRecord(LocalStorage.Models.Waypoint item)
        {
            return Repository.Update(item);
        }

        /// <summary>
        ///     Update local from model
        /// </summary>
        /// <param name="local"></param>
        /// <param name="model"></param>
        /// <param name="localTripIdsByServerIds"></param>
        private void UpdateWaypointFromModel(LocalStorage.Models.Waypoint local, WaypointModel model,
                                             Dictionary<long, int> localTripIdsByServerIds)
        {
            // Copies fields from a FromPin-built row onto the given instance so that it keeps its
            // local Id. ShouldSync is forced to false so downloaded data is not sent straight
            // back. WeatherConditionId is not copied, so an existing local weather link survives.
            var updatedLocal = FromPin(model,
                                       localTripIdsByServerIds);

            local.Deleted = updatedLocal.Deleted;
            local.DeletedDto = updatedLocal.DeletedDto;
            local.LastUpdated = updatedLocal.LastUpdated;
            local.LastUpdatedDto = updatedLocal.LastUpdatedDto;
            local.Latitude = updatedLocal.Latitude;
            local.Longitude = updatedLocal.Longitude;
            local.Notes = updatedLocal.Notes;
            local.OwnerId = updatedLocal.OwnerId;
            local.PhotoFileName = updatedLocal.PhotoFileName;
            local.Pinned = updatedLocal.Pinned;
            local.ServerId = updatedLocal.ServerId;
            local.ShouldSync = false;
            local.Timestamp = updatedLocal.Timestamp;
            local.TimestampDto = updatedLocal.TimestampDto;
            local.TripId = updatedLocal.TripId;
            local.WaypointType = updatedLocal.WaypointType;
            local.WaypointSource = updatedLocal.WaypointSource;
            local.SourceDeviceId = updatedLocal.SourceDeviceId;
            local.UserGearSnapshotId = updatedLocal.UserGearSnapshotId;
        }

        /// <summary>
        /// Only these five catch fields come from the server. WaypointId is set later by
        /// StoreWaypointFromModel, once the local waypoint id is known.
        /// </summary>
        private static void UpdateCatchFromModel(LocalStorage.Models.Catch local, CatchModelV3 model)
        {
            local.Length = model.Length;
            local.Weight = model.Weight;
            local.Harvest = model.Harvest;
            local.MethodId = model.MethodId;
            local.SubSpeciesId = model.SubSpeciesId;
        }

        /// <summary>
        /// Writes a server model into local storage, inserting a row when dataWaypoint is null and
        /// updating that instance in place otherwise, and keeps the catch row in step. Any
        /// exception, including EntityNotFoundException from FromPin, becomes a failure result with
        /// its message. Waypoint and catch are saved separately, so a failed catch save can leave
        /// the waypoint already written.
        /// </summary>
        private ServiceResult<LocalStorage.Models.Waypoint> StoreWaypointFromModel(
            WaypointModel waypointModel,
            LocalStorage.Models.Waypoint dataWaypoint,
            LocalStorage.Models.Catch dataCatch,
            Dictionary<long, int> localTripIdsByServerIds
        )
        {
            try
            {
                var isCatchModel = waypointModel.Type == WaypointType.Catch;
                var waypointExistedBefore = dataWaypoint is { WaypointType: WaypointType.Catch };
                var insert = dataWaypoint == null;
                // A new catch row is needed when the model is a catch and either the local
                // waypoint was not a catch before or no catch was supplied. For example, a local
                // non-catch waypoint turned into Catch by the server inserts a catch, while a
                // local Catch waypoint passed in with its catch updates it.
                var insertCatch = (isCatchModel && !waypointExistedBefore) || (isCatchModel && dataCatch == null);

                // Catch fields are read from CatchModelV3, so a catch-type model of any other
                // class is rejected before anything is written.
                if (isCatchModel && waypointModel is not CatchModelV3)
                {
                    return ServiceResult<LocalStorage.Models.Waypoint>.IsFailure("Model has type Catch but is not CatchModel");
                }

                var catchModel = waypointModel as CatchModelV3;

                if (insert)
                {
                    dataWaypoint = new LocalStorage.Models.Waypoint();
                }

                // Mutates dataWaypoint in place, so callers holding the same instance see the
                // server values.
                UpdateWaypointFromModel(dataWaypoint, waypointModel, localTripIdsByServerIds);

                if (isCatchModel)
                {
                    if (insertCatch)
                    {
                        dataCatch = new LocalStorage.Models.Catch();
                    }

                    UpdateCatchFromModel(dataCatch, catchModel);
                }

                long waypointId;
                if (insert)
                {
                    // Insert returns the new id, which is needed to link the catch; an update
                    // reuses the existing Id.
                    var waypointInsertResult = Repository.Insert(dataWaypoint);
                    if (waypointInsertResult.Failure) return ServiceResult<LocalStorage.Models.Waypoint>.IsFailure(waypointInsertResult);
                    waypointId = waypointInsertResult.Payload;
                }
                else
                {
                    var waypointSave = Repository.Update(dataWaypoint);
                    if (waypointSave.Failure) return ServiceResult<LocalStorage.Models.Waypoint>.IsFailure(waypointSave);
                    waypointId = dataWaypoint.Id;
                }


                if (isCatchModel)
                {
                    // The catch references its waypoint by local id, narrowed here to int.
                    dataCatch.WaypointId = (int)waypointId;
                    ServiceResult catchSaveResult = insertCatch ? _catchRepository.Insert(dataCatch) : _catchRepository.Update(dataCatch);
                    if (catchSaveResult.Failure) return ServiceResult<LocalStorage.Models.Waypoint>.IsFailure(catchSaveResult);
                }
                else
                {
                    // When the server turned a former catch into another type, the leftover catch
                    // row is deleted. A failed delete is only logged, and the call still reports
                    // success.
                    if (waypointExistedBefore && dataCatch != null)
                    {
                        var catchDeleteResult = this._catchRepository.Delete(dataCatch);
                        if (catchDeleteResult.Failure)
                        {
                            LoggingService.LogServiceResult(catchDeleteResult, $"Failed to delete catch for waypoint {dataWaypoint.Id}");
                        }
                    }
                }
                
                return ServiceResult<LocalStorage.Models.Waypoint>.IsSuccess(dataWaypoint);
            }
            catch (Exception e)
            {
                return ServiceResult<LocalStorage.Models.Waypoint>.IsFailure(e.Message);
            }
        }
    }
}
