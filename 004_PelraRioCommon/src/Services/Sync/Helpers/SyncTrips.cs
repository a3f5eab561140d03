/*
 * Synchronizes trips and trip time-tracking records between local storage and the server API by
 * overriding the hooks of a shared sync base. SyncTrips uploads local trips and accepts the
 * server's copy when the server answers 409 Conflict. It merges downloaded trip models into the
 * local repository by server id, keeping whichever side has the later last-updated time, then
 * publishes a TripsSyncedMessage listing added, edited and deleted trips. It also recomputes each
 * incomplete trip's child-sync flags. SyncTripTimeTracking only uploads: its remote fetch yields
 * nothing and its local save does no work.
 */
using JalvoTro.Web.Api.Models.Trip;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Data;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Geography;
using PelraRio.LocalStorage.Repository.Trips;
using MoreLinq;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers
{
    /// <summary>
    /// Trip sync keyed by a long server id; the messenger comes from the constructor, and the other
    /// collaborators are resolved from the MvvmCross IoC container.
    /// </summary>
    public class SyncTrips : SyncBase<TripModel, Trip, TripRepository, long>
    {
        public SyncTrips(IMvxMessenger messenger)
        {
            // A null messenger fails at construction, so every later Publish call can assume it is
            // set.
            _messenger = messenger
                ?? throw new ArgumentNullException(nameof(IMvxMessenger));
        }

        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// These resolutions run during construction, so each service must already be registered in
        /// the container before a SyncTrips is created.
        /// </summary>
        private readonly ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();
        private readonly TripParticipantRepository _tripParticipantRepository = Mvx.IoCProvider.Resolve<TripParticipantRepository>();
        private readonly BodyOfWaterRepository _bodyOfWaterRepository = Mvx.IoCProvider.Resolve<BodyOfWaterRepository>();
        private readonly TripDataService _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();

        /// <summary>
        /// Returns the trips whose IsFullySynced or HasStuckItems flag changed after re-checking
        /// their children. Trips whose flags already match are left untouched. A repository failure
        /// is logged and yields an empty list.
        /// </summary>
        public List<Trip> CheckForFullySyncedTripsAndStuckItems()
        {
            List<Trip> stateChanged = new List<Trip>();
            var res = TripRepository.GetTripsNotFullySynced();
            if (res.Failure)
            {
                LoggingService.LogServiceResult(res, 
                    "Error getting trips not fully synced while checking for fully synced trips in SyncTrips",
                    nameof(CheckForFullySyncedTripsAndStuckItems));
                return stateChanged;
            }
            foreach (Trip trip in res.Payload)
            {
                TripItemsSyncStatus results = TripSyncStatusHelper.AllChildrenSynced(trip.Id);
                if (trip.IsFullySynced != results.AllItemsSynced
                    || trip.HasStuckItems != results.AnyItemsStuck)
                {
                    trip.IsFullySynced = results.AllItemsSynced;
                    trip.HasStuckItems = results.AnyItemsStuck;
                    // Ticks and the millisecond string are taken from the same instant, so both
                    // representations of LastUpdated agree.
                    var now = DateTimeOffset.Now;
                    trip.LastUpdated = now.Ticks;
                    trip.LastUpdatedDto = now.ToStringWithMs();

                    // Because once a body of water is fully synced, exiting trips will get flagged as should sync:
                    // We've got to honor what we can by looking at the server copy on save:
                    trip.ShouldSync = true;
                    
                    UpdateLocalRecord(trip);
                    stateChanged.Add(trip);
                }
            }
            return stateChanged;
        }

        /// <summary>
        /// Uploads one trip with its participants and records the server id locally. A 409 Conflict
        /// is not treated as an error, because its payload carries the server's version of the
        /// trip.
        /// </summary>
        protected override async Task<ApiServiceResult> SendItemToServer(Trip item, CancellationToken cancelToken)
        {
            var participantsResult = _tripParticipantRepository.GetParticipants(item.Id);
            if (participantsResult.Failure)
            {
                return ApiServiceResult.From(participantsResult);
            }
            ApiServiceResult<TripModel> res = await ApiService.SaveTrip(item, participantsResult.Payload, cancelToken);
            // Only failures other than Conflict stop here; a Conflict result continues and is read
            // through res.Payload.
            if (res.Failure && res.StatusCode != HttpStatusCode.Conflict)
            {
                return ApiServiceResult.From(res);
            }

            // Applies to both the success and the Conflict path: a zero TripId is reported as a
            // failure before anything is saved.
            if (res.Payload.TripId == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }
            if (res.StatusCode == HttpStatusCode.Conflict)
            {
                // The server did not accept this trip
                // We need to update our copy of the trip to be the same:
                item = FromTripModel(res.Payload, item);
                // In this case we have no more work to do:
                item.ShouldSync = false; 
            }
            else
            {
                // Only the first upload assigns ServerId; a trip that already has one keeps it.
                if (item.ServerId == null)
                {
                    TripModel remoteTrip = res.Payload;
                    item.ServerId = remoteTrip.TripId;
                }
                item.ShouldSync = false;
            }
            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // No matter what happens, lets mark that this still needs to be saved: e.g. the "FromTripModel(res.Payload, item)" above overwrote the ShouldSync
                item.ShouldSync = true;

                // After a failed local save, the in-memory trip goes back to having no server id
                // and still needing sync.
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }
            // Listeners are told only in the Conflict case, since only there did the local trip
            // take on the server's data. A trip with Deleted set is reported as deleted, and any
            // other as updated.
            if (res.StatusCode == HttpStatusCode.Conflict)
            {
                if (item.Deleted != null)
                {
                    _messenger.Publish(new TripsSyncedMessage(this, newTrips: null, updatedTrips: null, deletedTrips: new[] { item }));
                }
                else
                {
                    _messenger.Publish(new TripsSyncedMessage(this, newTrips: null, updatedTrips: new[] { item }, deletedTrips: null));
                }
            }

            return ApiServiceResult.IsSuccess(System.Net.HttpStatusCode.OK);
        }

        protected override void DownloadNotNeeded()
        {
            // An empty message still tells listeners that a sync pass finished when nothing was
            // downloaded.
            _messenger.Publish(new TripsSyncedMessage(this, null, null, null));
        }

        /// <summary>
        /// Merges downloaded trips. Server ids with no local match are inserted as new trips. Ids
        /// that already exist locally overwrite the local trip only when the remote copy is newer.
        /// Returns false if the lookup fails, and false after any insert or update failure, though
        /// it keeps processing the rest.
        /// </summary>
        public override bool SaveItemsLocal(IEnumerable<TripModel> tripModels, CancellationToken cancellationToken)
        {
            var added = new List<Trip>();
            var edited = new List<Trip>();
            var removed = new List<Trip>();

            bool errorFree = true;

            // The models are enumerated several times below, so they are materialized once here.
            tripModels = tripModels.SafeToArray();

            cancellationToken.ThrowIfCancellationRequested();
            // Which of these are in the local database?
            var serverTripIds = new HashSet<long>(tripModels.Select(p => p.TripId).ToArray());
            // This lookup decides which models are new and which are updates; if it fails, nothing
            // is saved and no message is published.
            var result = TripRepository.GetTripsByServerIds(serverTripIds);
            if (result.Failure) return false;
            cancellationToken.ThrowIfCancellationRequested();

            var matchingLocal = result.Payload;

            // What is missing?
            var missingServerIds = new HashSet<long> (
                serverTripIds.Where(s => !matchingLocal.Any(l => l.ServerId == s)).ToArray());

            // Save the missing server records immediately...
            var missingServerModels = tripModels.Where(p => missingServerIds.Contains(p.TripId));
            // Trips not yet known locally are built from scratch with a fresh Trip.
            var missingLocal = missingServerModels.Select(t => FromTripModel(t)).ToArray();
            if (missingLocal.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Collects the distinct body-of-water ids that the new trips reference, so that
                // water is fetched before the trips are inserted.
                var bowNeeded = missingLocal.Select(t => t.BodyOfWaterId)
                    .Where(b => b.HasValue).Select(b => b.Value)
                    .Distinct()
                    .ToArray();

                _tripDataService.DownloadAnyMissingWater(bowNeeded, cancellationToken);

                // An insert failure is logged and clears errorFree, but photo queuing and the
                // added list below still go ahead.
                var res = TripRepository.Insert(missingLocal);
                if (res.Failure)
                {
                    errorFree = false;
                    LoggingService.LogServiceResult(res, "failed to save missing local record to TripRepository",
                        nameof(SaveItemsLocal));
                }
                // Only trips with both an owner and a photo file name queue an expected media
                // file; Guid.Parse throws if OwnerId is not a GUID.
                var photo_files = missingLocal.Where(m => !string.IsNullOrWhiteSpace(m.OwnerId) && !string.IsNullOrWhiteSpace(m.PhotoFileName))
                                                   .Select(m => new MediaDescriptor(Guid.Parse(m.OwnerId), m.PhotoFileName))
                                                   .ToList();
                photo_files.ForEach(_imageSyncService.AddExpectedUserMediaFile);
                // Trips that arrive already deleted are inserted but not reported as added.
                added.AddRange(missingLocal.Where(t => t.Deleted == null));
            }

            // Load water used by the downloaded items that already exist Locally:
            _tripDataService.DownloadAnyMissingWater(tripModels
                .Where(p => !missingServerIds.Contains(p.TripId))
                .Select(p => (int?)p.BodyOfWaterId)
                .Where(b => b != null)
                .Select(b => b.Value)
                .Distinct(), cancellationToken);
            

            // ... then worry about the ones that are already saved.
            foreach(var local in matchingLocal)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The local timestamp must be read before FromTripModel runs, because that call
                // overwrites the same local object with the remote values.
                DateTimeOffset localLastUpdated = local.LastUpdated.ToDtoWithOffsetFromDto(local.LastUpdatedDto);
                // Single throws if the download contains the same TripId twice.
                var partnerRemote = tripModels.Single(p => p.TripId == local.ServerId);
                Trip transformedRemote = FromTripModel(partnerRemote, local);
                // Example: a local time of 10:00:05 against a remote time of 10:00:03 skips the
                // update, and equal times also skip. The in-memory object is already changed but
                // is never saved.
                if (localLastUpdated >= DateTimeOffset.Parse(transformedRemote.LastUpdatedDto, CultureInfo.InvariantCulture))
                {
                    // No need to save, our copy is newer:
                    continue;
                }
                // Data just taken from the server has nothing left to upload.
                transformedRemote.ShouldSync = false;
                var saveResult = TripRepository.Update(transformedRemote);
                if (saveResult.Failure)
                {
                    errorFree = false;
                    LoggingService.LogServiceResult(saveResult, "failed to update existing local record to TripRepository",
                        nameof(SaveItemsLocal));
                }
                else
                {
                    // A remote deletion counts as removed, and any other accepted update counts as
                    // edited.
                    if (transformedRemote.Deleted != null)
                    {
                        removed.Add(transformedRemote);
                    }
                    else
                    {
                        edited.Add(transformedRemote);
                    }
                    // Because local and transformedRemote are the same object, these are the owner
                    // and photo values that came from the server.
                    if (!string.IsNullOrWhiteSpace(local.OwnerId) && !string.IsNullOrWhiteSpace(local.PhotoFileName))
                    {
                        _imageSyncService.AddExpectedUserMediaFile(new MediaDescriptor(Guid.Parse(local.OwnerId), local.PhotoFileName));
                    }
                }
            }

            // Published even when some saves failed; the lists hold only the records that were
            // saved or inserted.
            _messenger.Publish(new TripsSyncedMessage(this, added, edited, removed));

            return errorFree;
        }

        /// <summary>
        /// Copies a server model onto the given trip, or onto a new one, and returns it. Each
        /// timestamp is stored as ticks plus a string. Deleted and TripEnd stay null when absent,
        /// while a missing TripStart becomes the current time.
        /// </summary>
        private Trip FromTripModel(TripModel model, Trip trip = null)
        {
            trip = trip ?? new Trip();

            var now = DateTimeOffset.Now;

            trip.ActiveTime = model.ActiveTime;
            trip.CreatedByZaldevanVision = model.CreatedByZaldevanVision;
            trip.Deleted = model.Deleted?.Ticks;
            trip.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
            trip.Distance = model.Distance;
            trip.HasStuckItems = model.HasStuckChildren;
            trip.IsFullySynced = model.IsFullySynced;
            trip.LastUpdated = model.LastUpdated.Ticks;
            // LastUpdated uses the millisecond format because SaveItemsLocal parses it back to
            // compare timestamps.
            trip.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            trip.Latitude = model.Latitude;
            trip.Longitude = model.Longitude;
            trip.Name = model.LocationName;
            trip.Notes = model.Notes;
            trip.OwnerId = model.UserId;
            trip.PhotoFileName = model.PhotoPath;
            trip.ServerId = model.TripId;
            trip.TripEnd = model.TripEnd?.Ticks;
            trip.TripEndDto = model.TripEnd?.ToString(CultureInfo.InvariantCulture);
            trip.TripStart = model.TripStart?.Ticks ?? now.Ticks;
            trip.TripStartDto = model.TripStart?.ToString(CultureInfo.InvariantCulture) ?? now.ToString(CultureInfo.InvariantCulture);
            trip.Permissions = model.Permissions;
            trip.TripMode = (int?)model.TripMode;
            trip.WaterSourceName = model.WaterSourceName;
            trip.BodyOfWaterId = (int?)model.BodyOfWaterId;
            trip.CustomBodyOfWater = model.CustomBodyOfWater;

            return trip;
        }

        protected override ServiceResult UpdateLocalRecord(Trip item)
        {
            return TripRepository.Update(item);
        }

        protected override Task<ApiServiceResult<TripModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedTrips(lastSync, cancelToken);
        }

        protected override ServiceResult<Trip[]> GetLocalItemsToSync()
        {
            return TripRepository.GetTripsToSync();
        }

        protected override int? LocalTripId(Trip trip)
        {
            // Trips are top-level records, so they report no parent trip id.
            return null;
        }
    }

    /// <summary>
    /// Sync for per-trip time-tracking entries, which go from device to server only.
    /// </summary>
    public class SyncTripTimeTracking : SyncBase<TripTimeTrackModel, TripTimeTracking, TripTimeTrackingRepository, long>
    {
        protected override Task<ApiServiceResult<TripTimeTrackModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            // The server is never asked for entries; an empty successful result means nothing is
            // merged locally.
            return Task.FromResult(ApiServiceResult<TripTimeTrackModel[]>.IsSuccess(new TripTimeTrackModel[0], HttpStatusCode.OK));
        }

        protected override ServiceResult<TripTimeTracking[]> GetLocalItemsToSync()
        {
            return Repository.GetTripTimeTrackingToSync();
        }

        protected override int? LocalTripId(TripTimeTracking l)
        {
            // Each entry belongs to the local trip whose id is returned here.
            return l.TripId;
        }

        /// <summary>
        /// Uploads one entry against its parent trip's server id, then stores the entry's own
        /// server id locally.
        /// </summary>
        protected override async Task<ApiServiceResult> SendItemToServer(TripTimeTracking item, CancellationToken cancelToken)
        {
            var tripResult = TripRepository.GetTrip(item.TripId);
            if (tripResult.Failure)
            {
                return ApiServiceResult.From(tripResult);
            }

            // Returns success without changing ShouldSync, so the entry stays marked for sync
            // until its trip has been uploaded.
            if(tripResult.Payload.ServerId == null)
            {
                // don't bother sending until the server id has been saved.
                return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
            }

            ApiServiceResult<TripTimeTrackModel> res = await ApiService.SaveTripTimeTracking(item, tripResult.Payload, cancelToken);
            if (res.Failure)
            {
                return ApiServiceResult.From(res);
            }

            // A zero id from the server is treated as a failed upload.
            if (res.Payload.Id == 0)
            {
                return ApiServiceResult.IsFailure("ServerId is zero!");
            }
            if (item.ServerId == null)
            {
                var remote = res.Payload;
                item.ServerId = remote.Id;
            }
            item.ShouldSync = false;
            var localSaveResult = await SaveAfterUpload(item);
            if (localSaveResult.Failure)
            {
                // As with trips, a failed local save restores the in-memory flag and clears the
                // server id.
                item.ShouldSync = true;
                item.ServerId = null;
                return ApiServiceResult.From(localSaveResult);
            }

            return ApiServiceResult.IsSuccess(HttpStatusCode.OK);
        }

        public override bool SaveItemsLocal(IEnumerable<TripTimeTrackModel> items, CancellationToken cancellationToken)
        {
            // Downloaded entries are ignored and always reported as saved without error.
            return true;
        }

        protected override ServiceResult UpdateLocalRecord(TripTimeTracking item)
        {
            // Local updates go through the base repository for this type, not through
            // TripRepository.
            return Repository.Update(item);
        }
    }
}
