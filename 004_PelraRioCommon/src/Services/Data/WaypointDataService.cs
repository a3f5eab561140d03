/*
 * Stores waypoints in the local repository and keeps them in step with the server. Saves, updates
 * and deletions stamp the row, set ShouldSync, publish a saved or deleted message and queue the
 * row with DataUploadService. Gear is stored as shared snapshots: SaveUserGearSnapshot reuses a
 * stored snapshot holding the same items or inserts a new one, and reads rebuild a domain waypoint
 * by loading its snapshot back in. Share links are fetched from the server once a waypoint has a
 * server id, then cached on the local row. Trip kayak lookups, map drawing queries, counts and
 * per-item gear statistics sit on the same repositories.
 */
using JalvoTro.Shared;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Sync;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Data
{
    /// <summary>
    /// Holds no waypoint data of its own. Every read goes back to the repositories, so two calls
    /// may see different rows if a save happens between them.
    /// </summary>
    public class WaypointDataService
    {
        private readonly WaypointRepository _waypointRepository;
        private readonly ICatchRepository _catchRepository;
        private readonly UserGearReferenceRepository _userGearReferenceRepository;
        private readonly WeatherConditionsRepository _weatherConditionsRepository;
        private readonly ApiService _apiService;
        private readonly IMvxMessenger _messenger;
        private readonly DataUploadService _dataUploader;

        /// <summary>
        /// Resolves each dependency once from the MvvmCross container. The `?? throw` turns a null
        /// resolve into an ArgumentNullException naming the missing type.
        /// </summary>
        public WaypointDataService()
        {
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException(nameof(ApiService));
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>() ?? throw new ArgumentNullException(nameof(IMvxMessenger));
            _waypointRepository = Mvx.IoCProvider.Resolve<WaypointRepository>() ?? throw new ArgumentNullException(nameof(WaypointRepository));
            _catchRepository = Mvx.IoCProvider.Resolve<ICatchRepository>() ?? throw new ArgumentNullException(nameof(ICatchRepository));
            _weatherConditionsRepository = Mvx.IoCProvider.Resolve<WeatherConditionsRepository>() ?? throw new ArgumentNullException(nameof(WeatherConditionsRepository));
            _userGearReferenceRepository = Mvx.IoCProvider.Resolve<LocalStorage.Repository.UserGearReferenceRepository>() ?? throw new ArgumentNullException(nameof(UserGearReferenceRepository));
            _dataUploader = Mvx.IoCProvider.Resolve<DataUploadService>() ?? throw new ArgumentNullException(nameof(DataUploadService));
        }

        /// <summary>
        /// Builds the public share URL by joining ProfileBaseUrl, "/shared/Waypoint/" and the
        /// permalink id. For example, a permalink id "abc" yields ProfileBaseUrl followed by
        /// "/shared/Waypoint/abc". Catch waypoints are turned away before any repository or server
        /// work is done.
        /// </summary>
        public async Task<ServiceResult<string>> GetShareLinkForWaypoint(Waypoint waypoint)
        {
            //Catches are managed within catch data service.
            if(waypoint.WaypointType == WaypointType.Catch)
            {
                return ServiceResult<string>.IsFailure("Catch waypoint permalinks must be retrieved by Catch");
            }

            //Get Permalink
            var permalinkIdResult = await GetPermalinkIdForWaypoint(waypoint);
            if (permalinkIdResult.Failure)
            {
                // The failure from GetPermalinkIdForWaypoint already has the right result type, so
                // it is passed back with its message unchanged.
                return permalinkIdResult;
            }

            //Get Share Url
            var appConfig = Mvx.IoCProvider.Resolve<IAppConfig>();

            string endpoint = "Waypoint";
            string waypointShareUrl = $"{appConfig.ProfileBaseUrl}/shared/{endpoint}/";

            return ServiceResult<string>.IsSuccess($"{waypointShareUrl}{permalinkIdResult.Payload}");
        }

        /// <summary>
        /// Returns the cached PermaLinkId when the caller's object already has one, with no
        /// repository or network access. Otherwise it needs a saved and synced row. It asks the
        /// server for the id, writes it to both the caller's object and the stored row, and queues
        /// the row for upload.
        /// </summary>
        public async Task<ServiceResult<string>> GetPermalinkIdForWaypoint(Waypoint waypoint)
        {
            if (waypoint is null)
            {
                return ServiceResult<string>.IsFailure("waypoint is null");
            }

            if (!waypoint.Id.HasValue)
            {
                return ServiceResult<string>.IsFailure("Waypoint must be saved to the database before you can generate a permalink");
            }

            //Update permalink id if necessary
            if (string.IsNullOrWhiteSpace(waypoint.PermaLinkId))
            {
                // Reloads the stored row instead of writing the caller's object. Only the
                // permalink and sync fields change, so unsaved edits on the caller's object are
                // not persisted here.
                var data = _waypointRepository.GetWaypoint(waypoint.Id.Value);
                if (data.Failure)
                {
                    return ServiceResult<string>.IsFailure(data.FailureMessage);
                }

                var waypointToUpdate = data.Payload;

                // Without a server id there is nothing to ask the server for, so the caller is
                // told to retry after a sync.
                if (!waypointToUpdate.ServerId.HasValue)
                {
                    return ServiceResult<string>.IsFailure("This waypoint has not been synced with the server. Please try again later");
                }

                //Get permalink from the server
                var permalinkResult = 
                    waypointToUpdate.WaypointType != WaypointType.Catch
                    ? await _apiService.GetGloballyPublicPermalinkForWaypoint(waypointToUpdate.ServerId.Value)
                    : await _apiService.GetGloballyPublicPermalinkForCatch(waypointToUpdate.ServerId.Value);
                // The endpoint is chosen by the stored row's type, with Catch rows using the catch
                // permalink call. A server failure is returned as is, and nothing local is
                // changed.
                if (permalinkResult.Failure)
                {
                    return permalinkResult;
                }

                // The caller's object gets the id before the local save. A failed save below
                // therefore still leaves the caller holding the id it will be given.
                waypoint.PermaLinkId = permalinkResult.Payload;
                var dateTimeNow = DateTimeOffset.Now;

                //Save the updated waypoint
                waypointToUpdate.PermaLinkId = waypoint.PermaLinkId;
                // LastUpdated as ticks and LastUpdatedDto as a millisecond string come from the
                // same instant, and ShouldSync marks the row as changed for the uploader.
                waypointToUpdate.LastUpdated = dateTimeNow.Ticks;
                waypointToUpdate.LastUpdatedDto = dateTimeNow.ToStringWithMs();
                waypointToUpdate.ShouldSync = true;
                var updatedLocalWaypoint = _waypointRepository.Update(waypointToUpdate);
                // A failed local update is only logged. The method still returns success with the
                // permalink, but no upload is queued, so the id lives only in memory and on the
                // server.
                if (updatedLocalWaypoint.Failure)
                {
                    LoggingService.LogServiceResult(updatedLocalWaypoint, $"Failed to update local waypoint {waypointToUpdate.Id}");
                }
                else
                {
                    // Awaited here, whereas the save and delete paths start the enqueue without
                    // waiting.
                    await _dataUploader.Enqueue(typeof(Waypoint), waypointToUpdate.Id, waypointToUpdate.TripId);
                }
            }

            // Reached both after a fresh fetch and when the id was already cached. A
            // whitespace-only id counts as missing and triggers a fetch.
            return ServiceResult<string>.IsSuccess(waypoint.PermaLinkId);
        }

        /// <summary>
        /// Updates when the waypoint has an Id and inserts when it does not. The gear snapshot is
        /// resolved first in both cases, so a snapshot may be stored even if the waypoint write
        /// later fails. Every exception, including snapshot failures thrown as
        /// UserGearSnapshotException, is caught below and returned as a failure result.
        /// </summary>
        public ServiceResult<Waypoint> SaveWaypoint(Waypoint waypoint)
        {
            try
            {
                var updatedTime = DateTimeOffset.Now;

                int? userGearSnapshotId = null;
                // With no GearSnapshot the id stays null. On the update path that null is written
                // to the row, which unlinks any snapshot the row had before.
                if (waypoint.GearSnapshot != null)
                {
                    userGearSnapshotId = SaveUserGearSnapshot(waypoint.GearSnapshot);
                }
                
                // The Id alone picks the branch. A waypoint whose Id is set but absent from
                // storage fails instead of being inserted.
                if (waypoint.Id.HasValue)
                {
                    //Update an existing waypoint
                    var getWaypointResult = _waypointRepository.GetWaypoint(waypoint.Id.Value);
                    // A missing or unreadable stored row ends the save before any field is
                    // changed.
                    if (getWaypointResult.Failure)
                        return ServiceResult<Waypoint>.IsFailure(getWaypointResult.FailureMessage);
                    var waypointToUpdate = getWaypointResult.Payload;

                    
                    // Only the fields assigned below are taken from the caller. Any other column
                    // of the stored row keeps its stored value.
                    waypointToUpdate.LastUpdated = updatedTime.Ticks;
                    waypointToUpdate.LastUpdatedDto = updatedTime.ToStringWithMs();
                    waypointToUpdate.ShouldSync = true;
                    waypointToUpdate.Notes = waypoint.Notes;
                    waypointToUpdate.PhotoFileName = waypoint.PhotoFileName;
                    waypointToUpdate.Pinned = waypoint.Pinned;
                    waypointToUpdate.PermaLinkId = waypoint.PermaLinkId;
                    waypointToUpdate.WaypointType = waypoint.WaypointType;
                    // Timestamp is kept twice, as ticks and as an invariant-culture string, so the
                    // text form does not depend on the device culture.
                    waypointToUpdate.Timestamp = waypoint.Timestamp.Ticks;
                    waypointToUpdate.TimestampDto = waypoint.Timestamp.ToString(CultureInfo.InvariantCulture);
                    waypointToUpdate.Latitude = waypoint.Latitude;
                    waypointToUpdate.Longitude = waypoint.Longitude;
                    // Always overwritten, so an update with no gear (or an empty gear list) clears
                    // the link.
                    waypointToUpdate.UserGearSnapshotId = userGearSnapshotId;

                    var result = _waypointRepository.Update(waypointToUpdate);
                    // The saved message is published before the upload is queued. Its third
                    // argument is false here and true on the insert path.
                    if (result.Success)
                    {
                        //Send message WaypointSavedMessage
                        _messenger.Publish(new WaypointSavedMessage(this, waypoint, false));

                        //Sync waypoint if it is not a catch waypoint
                        if (waypointToUpdate.WaypointType != WaypointType.Catch)
                        {
                            // Catch waypoints are not queued from here. Ignore() drops the
                            // returned task, so enqueue errors are not seen by this method.
                            _dataUploader.Enqueue(typeof(Domain.Waypoint), waypointToUpdate.Id, waypointToUpdate.TripId).Ignore();
                        }

                    }

                    if (result.Failure)
                        return ServiceResult<Waypoint>.IsFailure(result.FailureMessage);

                    // Returns the stored row mapped back to a domain object, not the caller's
                    // object.
                    return ServiceResult<Waypoint>.IsSuccess(waypointToUpdate.ToDomain());
                }
                else
                {
                    //Save new Weather Conditions if they exist for this waypoint
                    if (waypoint.WeatherConditions != null && waypoint.WeatherConditions.Id == null && waypoint.TripId != null)
                    {
                        // Weather conditions are written only for a new waypoint, and only when
                        // they exist, have no Id yet and the waypoint has a trip. They are stamped
                        // and flagged for sync like the waypoint.
                        var conditions = waypoint.WeatherConditions.ToData();
                        conditions.TripId = waypoint.TripId.Value;
                        conditions.LastUpdated = updatedTime.Ticks;
                        conditions.LastUpdatedDto = updatedTime.ToStringWithMs();
                        conditions.ShouldSync = true;

                        // A failed weather insert stops the save before the waypoint is inserted.
                        // Any gear snapshot created above remains stored.
                        ServiceResult<int> weatherInsertResult = _weatherConditionsRepository.Insert(conditions);
                        //returns new id
                        if (weatherInsertResult.Failure)
                        {
                            return ServiceResult<Waypoint>.IsFailure($"Error saving WeatherConditions for Waypoint: {weatherInsertResult.FailureMessage}");
                        }

                        // Copying the id onto the caller's conditions makes the Id == null test
                        // above false on a later save, so the same conditions are not inserted
                        // twice.
                        waypoint.WeatherConditions.Id = conditions.Id;
                        // Queued under the storage model type and without waiting. The discard
                        // makes the fire-and-forget explicit.
                        _ = _dataUploader.Enqueue(typeof(LocalStorage.Models.WeatherConditions), conditions.Id, waypoint.TripId);
                    }

                    //Insert new waypoint
                    var data = waypoint.ToData();
                    // New rows are always flagged for sync, linked to the resolved snapshot and
                    // owned by the logged-in user, whatever the caller's object carried.
                    data.ShouldSync = true;
                    data.UserGearSnapshotId = userGearSnapshotId;

                    data.OwnerId = LoginManager.UserId;

                    // The repository hands back the new row id as the payload.
                    ServiceResult<int> insertResult = _waypointRepository.Insert(data);
                    if (insertResult.Failure)
                        return ServiceResult<Waypoint>.IsFailure(insertResult.FailureMessage);

                    // The new id goes on both the caller's object and the storage row, so the
                    // published message and the returned waypoint both carry it.
                    waypoint.Id = insertResult.Payload;
                    data.Id = insertResult.Payload;

                    //Send message WaypointSavedMessage
                    _messenger.Publish(new WaypointSavedMessage(this, waypoint, true));

                    // As on the update path, catch waypoints are left out of the upload queue
                    // here.
                    if (data.WaypointType != WaypointType.Catch)
                    {
                        //Sync waypoint
                        _ = _dataUploader.Enqueue(typeof(Domain.Waypoint), data.Id, waypoint.TripId);
                    }

                    //Return the saved waypoint with the correct Id assigned
                    return ServiceResult<Waypoint>.IsSuccess(data.ToDomain());
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended for the caller and the full exception is logged.
                var message = $"Failed to SaveWaypoint. {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<Waypoint>.IsFailure(message);
            }
        }

        /// <summary>
        /// Lets SaveUserGearSnapshot, which returns a plain int?, report repository failures by
        /// throwing. SaveWaypoint's catch turns them into a failure result.
        /// </summary>
        private class UserGearSnapshotException : Exception
        {
            public UserGearSnapshotException(string message) : base(message) { }
        }

        /// <summary>
        /// Returns the id of a stored snapshot holding the same gear, or stores a new one. It
        /// groups all stored references by snapshot id and checks ids from highest to lowest. A
        /// snapshot matches when it has the same item count and holds an entry with the same Id and
        /// Type for each new item; order does not matter. For example, new items {Vessel 5, Rod 9}
        /// match a stored snapshot 7 holding {Rod 9, Vessel 5}, while a snapshot 8 holding three
        /// items is skipped on count alone.
        /// </summary>
        public int? SaveUserGearSnapshot(GearSnapshot gearSnapshot)
        {
            // Null, a null AllGear list and an empty list all mean no snapshot, so the waypoint
            // gets a null snapshot id.
            if (gearSnapshot is null || !(gearSnapshot.AllGear?.Any() == true))
            {
                return null;
            }

            // The whole reference table is loaded on every call, so the cost grows with the number
            // of stored references.
            var existingSnapshotsResult = _userGearReferenceRepository.GetAllUserGearReferences();
            if (existingSnapshotsResult.Failure) throw new UserGearSnapshotException(existingSnapshotsResult.FailureMessage);

            var existingSnapshots = existingSnapshotsResult.Payload;

            //Check to see if we already have this snapshot
            var newSnapshot = gearSnapshot.AllGear.ToArray();
            // Snapshot ids are gathered once from the loaded references. Each id is then matched
            // against the same in-memory list, with no further repository calls.
            var snapshotIds = existingSnapshots.Select(ugr => ugr.UserGearSnapshotId).Distinct().ToArray();

            // Scanning from the highest id means the highest matching id wins when several stored
            // snapshots hold the same gear.
            foreach (var snapshotId in snapshotIds.OrderByDescending(d => d))
            {
                var snapshotGear = existingSnapshots
                    .Where(ugr => ugr.UserGearSnapshotId == snapshotId)
                    .ToArray();

                // Unequal counts cannot match, so the item check is skipped.
                if (newSnapshot.Length != snapshotGear.Length)
                {
                    continue;
                }

                var foundDifference = false;

                foreach (var newGear in newSnapshot)
                {
                    // Id and Type must both agree, so an item with the same Id but a different
                    // gear type does not count as a match.
                    var existingEntry = snapshotGear.FirstOrDefault(g => g.Id == newGear.Id && g.Type == newGear.Type);
                    
                    if (existingEntry is null)
                    {
                        foundDifference = true;
                        break;
                    }
                }

                if (foundDifference)
                {
                    continue;
                }

                //Found a matching gear snapshot.  Return the snapshot id
                return snapshotId;
            }

            //Create a new gear snapshot and return the new id
            var snapshotResult = _userGearReferenceRepository.SaveUserGearSnapshot(newSnapshot.Select(g => g.ToData()).ToArray());
            // A failed insert is thrown and reaches SaveWaypoint's catch when called from there.
            if (snapshotResult.Failure) throw new UserGearSnapshotException(snapshotResult.FailureMessage);

            // The payload is the new snapshot id that the waypoint row will point at.
            return snapshotResult.Payload;
        }

        /// <summary>
        /// Soft-deletes the row: it stays in storage with Deleted set and ShouldSync true, so the
        /// uploader can send the deletion. A waypoint with no Id throws inside the try and comes
        /// back as a failure result.
        /// </summary>
        public ServiceResult DeleteWaypoint(Waypoint waypoint)
        {
            try
            {
                if (!waypoint.Id.HasValue)
                    throw new ArgumentException("Cannot delete a waypoint without an Id");

                //Delete Waypoint
                var waypointResult = _waypointRepository.GetWaypoint(waypoint.Id.Value);
                if (waypointResult.Failure)
                    return ServiceResult<string>.IsFailure(waypointResult.FailureMessage);

                var waypointToDelete = waypointResult.Payload;

                // Despite the name, this is DateTimeOffset.Now, carrying the device's local
                // offset.
                var nowUtc = DateTimeOffset.Now;

                waypointToDelete.LastUpdated = nowUtc.Ticks;
                waypointToDelete.LastUpdatedDto = nowUtc.ToStringWithMs();
                waypointToDelete.Deleted = nowUtc.Ticks;
                // DeletedDto uses the invariant-culture ToString while LastUpdatedDto uses
                // ToStringWithMs, so the two strings have different formats.
                waypointToDelete.DeletedDto = nowUtc.ToString(CultureInfo.InvariantCulture);
                waypointToDelete.ShouldSync = true;

                var result = _waypointRepository.Update(waypointToDelete);

                // The message and the upload happen only after a successful update. Unlike
                // SaveWaypoint, catch waypoints are queued here too.
                if (result.Success)
                {
                    //Send message WaypointDeletedMessage
                    _messenger.Publish(new WaypointDeletedMessage(this, waypoint.Id.Value));

                    //Sync deleted waypoint
                    _ = _dataUploader.Enqueue(typeof(Waypoint), waypointToDelete.Id, waypointToDelete.TripId);
                }

                // The repository's update result is returned unchanged, success or failure.
                return result;

            }
            catch (Exception ex)
            {
                var message = $"Failed to DeleteWaypoint.  {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult.IsFailure(message);
            }
        }

        /// <summary>
        /// The current kayak is the gear item typed "UserVessel" in the snapshot of the trip's Boat
        /// waypoint. A trip with no Boat waypoint, or a snapshot with no vessel, gives success with
        /// a null payload.
        /// </summary>
        public ServiceResult<UserGearReference> GetCurrentKayak(int tripId)
        {
            try
            {
                var waypointsResult = _waypointRepository.GetWaypoints(tripId, WaypointType.Boat);
                if (waypointsResult.Failure)
                {
                    return ServiceResult<UserGearReference>.IsFailure(waypointsResult);
                }

                // Only the first Boat waypoint the repository returns for the trip is used.
                var waypointId = waypointsResult.Payload.FirstOrDefault()?.Id;

                if(waypointId is null)
                {
                    //No new kayak waypoint. There is no new kayak yet.
                    return ServiceResult<UserGearReference>.IsSuccess(null);
                }

                // Goes through GetWaypoint rather than the repository so the waypoint comes back
                // with its gear snapshot loaded.
                var waypointResult = GetWaypoint(waypointId.Value);
                if (waypointResult.Failure)
                {
                    return ServiceResult<UserGearReference>.IsFailure(waypointResult);
                }

                var waypoint = waypointResult.Payload;

                // Only the first vessel is returned if the snapshot holds more than one.
                var kayak = waypoint.GearSnapshot.AllGear.FirstOrDefault(x => x.Type == "UserVessel");

                return ServiceResult<UserGearReference>.IsSuccess(kayak);
            }
            catch (Exception ex)
            {
                var message = $"Failed to GetCurrentKayak.  {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<UserGearReference>.IsFailure(message);
            }
        }

        /// <summary>
        /// Edits the gear list of the trip's Boat waypoint and saves it through SaveWaypoint.
        /// Stored snapshots are never edited in place; the waypoint is pointed at a matching or
        /// newly created snapshot. A non-null kayakId adds a vessel or changes its Id, and null
        /// removes it. For example, {Vessel 3, Rod 9} with kayakId 4 becomes {Vessel 4, Rod 9},
        /// reusing any stored snapshot with exactly those items.
        /// </summary>
        public ServiceResult SetCurrentKayak(int tripId, int? kayakId)
        {
            try
            {
                var waypointsResult = _waypointRepository.GetWaypoints(tripId, WaypointType.Boat);
                if (waypointsResult.Failure)
                {
                    return ServiceResult<UserGearReference>.IsFailure(waypointsResult);
                }

                var waypointId = waypointsResult.Payload.FirstOrDefault()?.Id;

                // With no Boat waypoint, nothing is changed and success is returned, whatever
                // kayakId is.
                if (waypointId is null)
                {
                    //No new kayak waypoint. There is no new kayak yet.
                    return ServiceResult<UserGearReference>.IsSuccess(null);
                }

                var waypointResult = GetWaypoint(waypointId.Value);
                if (waypointResult.Failure)
                {
                    return ServiceResult<UserGearReference>.IsFailure(waypointResult);
                }

                var waypoint = waypointResult.Payload;

                // This is the same vessel lookup as GetCurrentKayak, so both methods agree on
                // which item counts as the kayak.
                var kayak = waypoint.GearSnapshot.AllGear.FirstOrDefault(g => g.Type == "UserVessel");

                if (kayakId.HasValue)
                {
                    if (kayak == null)
                    {
                        kayak = new UserGearReference() {Id = kayakId.Value, Type = "UserVessel"};
                        waypoint.GearSnapshot.AllGear.Add(kayak);
                    }
                    else
                    {
                        // Changing the Id on the loaded object changes only this in-memory list.
                        // SaveWaypoint then finds or creates a snapshot for the edited list.
                        kayak.Id = kayakId.Value;
                    }
                }
                else
                {
                    if (kayak != null)
                    {
                        // If the vessel was the only item, the list is now empty. SaveWaypoint
                        // then stores a null snapshot id, unlinking all gear from the Boat
                        // waypoint.
                        waypoint.GearSnapshot.AllGear.Remove(kayak);
                    }
                }

                //save or remove based on the kayakId
                return SaveWaypoint(waypoint);
            }
            catch (Exception ex)
            {
                var message = $"Failed to SetCurrentKayak.  {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<UserGearReference>.IsFailure(message);
            }
        }

        /// <summary>
        /// Loads the row, then its gear snapshot when the row has a snapshot id, and maps both to a
        /// domain waypoint. A row without a snapshot id is mapped with null gear. A failed snapshot
        /// read fails the whole call.
        /// </summary>
        public ServiceResult<Waypoint> GetWaypoint(int waypointId)
        {
            try
            {
                var waypoint = _waypointRepository.GetWaypoint(waypointId);
                if (waypoint.Failure)
                    return ServiceResult<Waypoint>.IsFailure(waypoint.FailureMessage);

                //Get user gear
                PelraRio.LocalStorage.Models.UserGear.UserGearReference[] userGearSnapshot = null;
                if (waypoint.Payload.UserGearSnapshotId != null)
                {
                    var snapshot = _userGearReferenceRepository.GetUserGearSnapshot(waypoint.Payload.UserGearSnapshotId.Value);

                    if (snapshot.Failure)
                        return ServiceResult<Waypoint>.IsFailure(snapshot.FailureMessage);

                    userGearSnapshot = snapshot.Payload.ToArray();
                }

                return ServiceResult<Waypoint>.IsSuccess(waypoint.Payload.ToDomain(userGearSnapshot));
            }
            catch (Exception ex)
            {
                var message = $"Failed to GetWaypoint.  {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<Waypoint>.IsFailure(message);
            }
        }

        /// <summary>
        /// Only returns waypoints that the database contains.  It is up to the caller to handle any errors around this function.
        /// Useful if the waypoint is known to be synced/saved in the database.
        /// </summary>
        /// <param name="waypointIds"></param>
        /// <returns></returns>
        public ServiceResult<Waypoint[]> GetWaypoints(IEnumerable<int> waypointIds)
        {
            // Ids are loaded one by one through GetWaypoint, so each one costs a row read plus a
            // snapshot read.
            var waypoints = new List<Waypoint>();
            // A null id list is treated as empty and gives success with an empty array.
            foreach(var id in waypointIds ?? new int[0])
            {
                var waypoint = GetWaypoint(id);
                if (waypoint.Failure)
                {
                    // The first id that fails to load fails the whole call, and waypoints already
                    // loaded are dropped.
                    return ServiceResult<Waypoint[]>.IsFailure(waypoint);
                }

                waypoints.Add(waypoint.Payload);
            }

            return ServiceResult<Waypoint[]>.IsSuccess(waypoints.ToArray());
        }

        /// <summary>
        /// Returns the current user's pinned waypoints in drawing form.
        /// </summary>
        public ServiceResult<IWaypointForDrawing[]> GetPinnedWaypoints()
        {
            try
            {
                var userId = LoginManager.UserId;

                var waypointsResult = _waypointRepository.GetPinnedWaypoints(userId);

                if (waypointsResult.Failure)
                    return ServiceResult<IWaypointForDrawing[]>.IsFailure(waypointsResult.FailureMessage);

                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(waypointsResult.Payload.Select(w => w.ToWaypointForDrawing()).ToArray());

            }
            catch (Exception ex)
            {
                // The failure message is fixed text. The exception details go only to the log.
                var message = $"WaypointDataService : GetPinnedWaypoints";
                LoggingService.LogException(ex, message);
                return ServiceResult<IWaypointForDrawing[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// Gets waypoints that can be seen on a map.
        /// </summary>
        /// <param name="tripId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ServiceResult<IWaypointForDrawing[]> GetWaypointsForDrawing(long tripId, CancellationToken cancellationToken = default)
        {
            // Returns the trip's waypoints in drawing form. Cancellation is checked before the
            // query and again before mapping.
            try
            {
                // The OperationCanceledException this throws is caught below and returned as a
                // failure result, so callers see a failure rather than a cancellation exception.
                cancellationToken.ThrowIfCancellationRequested();

                var waypointsResult = _waypointRepository.GetWaypointForDrawing(tripId);

                if (waypointsResult.Failure)
                    return ServiceResult<IWaypointForDrawing[]>.IsFailure(waypointsResult.FailureMessage);

                cancellationToken.ThrowIfCancellationRequested();
                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(waypointsResult.Payload.Select(w => w.ToWaypointForDrawing()).ToArray());

            }
            catch (Exception ex)
            {
                var message = $"{nameof(WaypointDataService)} : {nameof(GetWaypointsForDrawing)}, tripId: {tripId}";
                LoggingService.LogException(ex, message);
                return ServiceResult<IWaypointForDrawing[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// Gets waypoints that can be seen on a map.
        /// </summary>
        /// <param name="packId"></param>
        /// <returns></returns>
        public ServiceResult<IWaypointForDrawing[]> GetWaypointsForPack(int packId)
        {
            try
            {
                // Same mapping as the trip query, but the rows come from a single pack.
                var waypointsResult = _waypointRepository.GetWaypointsForPack(packId);

                if (waypointsResult.Failure)
                    return ServiceResult<IWaypointForDrawing[]>.IsFailure(waypointsResult.FailureMessage);

                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(waypointsResult.Payload.Select(w => w.ToWaypointForDrawing()).ToArray());

            }
            catch (Exception ex)
            {
                var message = $"{nameof(WaypointDataService)} : {nameof(GetWaypointsForPack)}, packId: {packId}";
                LoggingService.LogException(ex, message);
                return ServiceResult<IWaypointForDrawing[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// Gets waypoints that can be seen on a map.
        /// </summary>
        /// <param name="packIds"></param>
        /// <returns></returns>
        public ServiceResult<IWaypointForDrawing[]> GetWaypointsForPacks(IEnumerable<int> packIds)
        {
            try
            {
                // The id collection is passed to the repository as given. Failures and exceptions
                // come back as a failure result with fixed text.
                var waypointsResult = _waypointRepository.GetWaypointsForPacks(packIds);

                if (waypointsResult.Failure)
                    return ServiceResult<IWaypointForDrawing[]>.IsFailure(waypointsResult.FailureMessage);

                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(waypointsResult.Payload.Select(w => w.ToWaypointForDrawing()).ToArray());

            }
            catch (Exception ex)
            {
                var message = $"WaypointDataService : GetWaypointsForPack";
                LoggingService.LogException(ex, message);
                return ServiceResult<IWaypointForDrawing[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// Gets waypoints that can be seen on a map.
        /// </summary>
        /// <param name="currentTripId">Current open trip Id</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ServiceResult<IWaypointForDrawing[]> GetFilteredWaypoints(long? currentTripId, IEnumerable<WaypointType> filter)
        {
            try
            {

                // The current user id is passed along with the trip and type filter, so the
                // repository decides which rows fit.
                var waypointsResult = _waypointRepository.GetFilteredWaypoints(currentTripId, filter, LoginManager.UserId);

                if (waypointsResult.Failure)
                    return ServiceResult<IWaypointForDrawing[]>.IsFailure(waypointsResult.FailureMessage);

                return ServiceResult<IWaypointForDrawing[]>.IsSuccess(waypointsResult.Payload.Select(w => w.ToWaypointForDrawing()).ToArray());

            }
            catch (Exception ex)
            {
                var message = $"WaypointDataService : GetFilteredWaypoints";
                LoggingService.LogException(ex, message);
                return ServiceResult<IWaypointForDrawing[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// Maps every waypoint of the type with its gear loaded. That means one snapshot read per
        /// waypoint that has a snapshot, and any failed read fails the whole call.
        /// </summary>
        public ServiceResult<Waypoint[]> GetWaypointsByType(WaypointType type)
        {
            try
            {
                var waypoints = _waypointRepository.GetWaypointsByType(type);

                if (waypoints.Failure)
                    return ServiceResult<Waypoint[]>.IsFailure(waypoints.FailureMessage);

                List<Waypoint> result = new List<Waypoint>();

                foreach (var dbWaypoint in waypoints.Payload)
                {
                    //Get user gear
                    PelraRio.LocalStorage.Models.UserGear.UserGearReference[] userGearSnapshot = null;
                    if (dbWaypoint.UserGearSnapshotId != null)
                    {
                        var snapshot = _userGearReferenceRepository.GetUserGearSnapshot(dbWaypoint.UserGearSnapshotId.Value);

                        if (snapshot.Failure)
                            return ServiceResult<Waypoint[]>.IsFailure(snapshot.FailureMessage);

                        userGearSnapshot = snapshot.Payload.ToArray();
                    }

                    result.Add(dbWaypoint.ToDomain(userGearSnapshot));
                }

                return ServiceResult<Waypoint[]>.IsSuccess(result.ToArray());

            }
            catch (Exception ex)
            {
                var message = "WaypointDataService : GetWaypointsByType";
                LoggingService.LogException(ex, message);
                return ServiceResult<Waypoint[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// The shallow variant of GetWaypointsByType. Each row is mapped with null gear, so no
        /// snapshot reads are made.
        /// </summary>
        public ServiceResult<Waypoint[]> GetWaypointsShallow(WaypointType type)
        {
            try
            {
                var waypoints = _waypointRepository.GetWaypointsByType(type);

                if (waypoints.Failure)
                    return ServiceResult<Waypoint[]>.IsFailure(waypoints);

                return ServiceResult<Waypoint[]>.IsSuccess(waypoints.Payload.Select(w => w.ToDomain(null)).SafeToArray());

            }
            catch (Exception ex)
            {
                var message = "WaypointDataService : GetWaypointsShallow";
                LoggingService.LogException(ex, message);
                return ServiceResult<Waypoint[]>.IsFailure(message);
            }
        }

        public ServiceResult<int> GetCatchCountForTrip(long tripId, CancellationToken cancellationToken = default)
        {
            // Unlike the methods above, there is no try/catch here, so a cancelled token raises
            // OperationCanceledException to the caller.
            cancellationToken.ThrowIfCancellationRequested();
            return _waypointRepository.GetCatchCountForTrip(tripId);
        }

        public ServiceResult<int> GetWaypointCountForTrip(long tripId, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked once before the count. A running repository call is not
            // interrupted.
            cancellationToken.ThrowIfCancellationRequested();
            return _waypointRepository.GetWaypointCountForTrip(tripId);
        }

        public ServiceResult<int> GetGearChangeCountForTrip(long tripId, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked once before the repository count, as in the other trip
            // counts.
            cancellationToken.ThrowIfCancellationRequested();
            return _waypointRepository.GetGearChangeCountForTrip(tripId);
        }

        public ServiceResult<int> GetCatchCount() => _waypointRepository.GetCatchCount();

        /// <summary>
        /// Returns a null payload rather than an empty array when the waypoint has no snapshot. No
        /// try/catch wraps these calls.
        /// </summary>
        public ServiceResult<UserGearReference[]> GetUserGearSnapshotForWaypoint(int waypointId)
        {
            var waypointResult = _waypointRepository.GetWaypoint(waypointId);

            if (waypointResult.Failure)
                return ServiceResult<UserGearReference[]>.IsFailure(waypointResult.FailureMessage);

            var waypoint = waypointResult.Payload;

            if (waypoint.UserGearSnapshotId.HasValue)
            {
                var snapshot = _userGearReferenceRepository.GetUserGearSnapshot(waypoint.UserGearSnapshotId.Value);

                if (snapshot.Failure)
                    return ServiceResult<UserGearReference[]>.IsFailure(snapshot.FailureMessage);

                return ServiceResult<UserGearReference[]>.IsSuccess(snapshot.Payload.Select(r => r.ToDomain()).ToArray());
            }
            else
            {
                return ServiceResult<UserGearReference[]>.IsSuccess(null);
            }
        }

        /// <summary>
        /// Among the trip's waypoints whose SourceDeviceId equals deviceId, takes the one with the
        /// latest Timestamp, excluding waypointIdToExclude, and returns its gear snapshot. For
        /// example, device waypoints 10 and 11 with 11 excluded give the gear of 10. No match gives
        /// success with a null payload.
        /// </summary>
        public ServiceResult<UserGearReference[]> GetLastUserGearReferenceForConnectedDevice(long tripId, string deviceId, long? waypointIdToExclude = null)
        {
            var waypointResult = _waypointRepository.GetWaypoints(tripId);

            if (waypointResult.Failure)
                return ServiceResult<UserGearReference[]>.IsFailure(waypointResult.FailureMessage);

            var waypoints = waypointResult.Payload
                .Where(w => w.SourceDeviceId == deviceId);

            if (waypoints != null && waypoints.Any())
            {
                //If waypointId is passed in, avoid this waypoint because when saving, it's possible that we pick up this waypoint.
                var filteredWaypoints = waypoints.Where(w => w.Id != waypointIdToExclude);
                if(filteredWaypoints.Any())
                {
                    // When two waypoints share the latest Timestamp, the one the repository listed
                    // first is used, since the ordering is stable.
                    var latestWaypoint = filteredWaypoints.OrderByDescending(w => w.Timestamp).First();
                    return GetUserGearSnapshotForWaypoint(latestWaypoint.Id);
                }
            }

            return ServiceResult<UserGearReference[]>.IsSuccess(null);
        }

        public ServiceResult<UserGearStatistics> Statistics(int itemId, string gearType)
        {
            // Statistics cover only the waypoints the repository links to this gear item and type.
            var waypointsResult = _waypointRepository.GetWaypointsWithUserGear(gearType, itemId);
            if (waypointsResult.Failure)
                return ServiceResult<UserGearStatistics>.IsFailure(waypointsResult);

            var waypoints = waypointsResult.Payload;

            // Counts only ordinary waypoints. Kayak changes and catches are left out.
            var waypointCount = waypoints.Count(w => w.WaypointType != WaypointType.Boat
                                    && w.WaypointType != WaypointType.Catch);

            // Counts distinct trips among those waypoints. Waypoints with no trip are ignored.
            var tripCount = waypoints.Where(w => w.TripId.HasValue)
                                .Select(w => w.TripId.Value)
                                .Distinct()
                                .Count();

            var catchWaypoints = waypoints.Where(w => w.WaypointType == WaypointType.Catch);
            var catchCount = catchWaypoints.Count();

            // Catches are looked up for every linked waypoint, not only Catch-typed ones.
            var catchesResult = _catchRepository.GetCatchesByWaypointIds(waypoints.Select(w => w.Id));
            if (catchesResult.Failure)
                return ServiceResult<UserGearStatistics>.IsFailure(catchesResult);

            var catches = catchesResult.Payload;

            // Species are counted as distinct SubSpeciesId values, and catches without one are
            // skipped. For example, waypoints {trip 1 ordinary, trip 1 catch, trip 2 boat} give
            // Waypoints 1, Trips 2, Catches 1.
            var speciesCount = catches.Where(c => c.SubSpeciesId.HasValue)
                                    .Select(c => c.SubSpeciesId.Value)
                                    .Distinct()
                                    .Count();

            return ServiceResult<UserGearStatistics>.IsSuccess(new UserGearStatistics
            {
                Waypoints = waypointCount,
                Trips = tripCount,
                Catches = catchCount,
                Species = speciesCount
            });
        }

        /// <summary>
        /// The array is passed straight through from the repository, which decides what each
        /// element holds.
        /// </summary>
        public ServiceResult<int[]> GetCatchCountForLastTwelveMonths() => _waypointRepository.GetCatchCountForLastTwelveMonths();
    }
}
