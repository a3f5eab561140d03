using PelraRio.Common.AppStart.Config;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Trips;
using MoreLinq;
using MvvmCross;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers
{
    // ReSharper disable once UnusedTypeParameter
    public abstract class SyncBase<TRemote, TLocal, TRepo, TServerId> where TRepo : class, ISyncRepository<TLocal, TServerId>
        where TRemote : class
        where TLocal : ISupportsSync<TServerId>, new()
        where TServerId : struct
    {
        protected readonly TripRepository TripRepository;
        protected readonly ApiService ApiService;
        protected readonly IAppConfig AppConfig;
        private readonly LocalDataService _localDataService;

        protected SyncBase()
        {
            // Every dependency is resolved from the MvvmCross container at construction, so a
            // missing registration fails here rather than on the first sync.
            TripRepository = Mvx.IoCProvider.Resolve<TripRepository>() ?? throw new ArgumentNullException(nameof(TripRepository));
            ApiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException(nameof(ApiService));
            AppConfig = Mvx.IoCProvider.Resolve<IAppConfig>() ?? throw new ArgumentNullException(nameof(IAppConfig));
            _localDataService = Mvx.IoCProvider.Resolve<LocalDataService>() ?? throw new ArgumentNullException(nameof(LocalDataService));
            Repository = Mvx.IoCProvider.Resolve<TRepo>() ?? throw new ArgumentNullException(typeof(TRepo).Name);
        }


        /// <summary>
        /// lastSync is DateTimeOffset.MinValue on first run or when no stored value parses, so an
        /// implementation should treat that as a request for everything.
        /// </summary>
        protected abstract Task<ApiServiceResult<TRemote[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken);
        protected abstract ServiceResult<TLocal[]> GetLocalItemsToSync();


        /// <summary>
        /// Returns null for records not tied to a trip; those are never held back by the
        /// unsynced-trip filter in Upload.
        /// </summary>
        protected abstract int? LocalTripId(TLocal l);
        protected abstract Task<ApiServiceResult> SendItemToServer(TLocal item, CancellationToken cancelToken);


        public abstract bool SaveItemsLocal(IEnumerable<TRemote> items, CancellationToken cancellationToken);

        protected abstract ServiceResult UpdateLocalRecord(TLocal item);

        protected string DataName => typeof(TLocal).Name;
        protected string LastSyncKey => $"{DataName}.LastSynced";
        /// <summary>
        /// Reads the per-type key first, then the shared legacy key, and falls back to MinValue so
        /// the next download fetches everything.
        /// </summary>
        protected DateTimeOffset LastSynced
        {
            get
            {
                var res = _localDataService.GetSetting(LastSyncKey);

                if (!res.Failure && DateTimeOffset.TryParse(res.Payload, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dto))
                {
                    return dto;
                }

                //try to load the old last synced value if one exists
                //this would only happen the first time it is ran after we update the code or we are using a different db
                res = _localDataService.GetSetting(OldLastSyncKey);
                if (!res.Failure && DateTimeOffset.TryParse(res.Payload, CultureInfo.InvariantCulture, DateTimeStyles.None, out var old_dto))
                {
                    return old_dto;
                }

                return DateTimeOffset.MinValue;
            }
            // Written and read back with the invariant culture, so the round trip does not depend
            // on the device culture.
            set => _localDataService.SaveSetting(LastSyncKey, value.ToString(CultureInfo.InvariantCulture));
        }
        //this value is here for backwards compatible.
        //when we get only get values in the new format, we can remove this
        private readonly string OldLastSyncKey = "SyncService.LastSynced";

        private AsyncLock _uploadLock = new AsyncLock();
        private AsyncLock _localIdsToSignalLock = new AsyncLock();
        /// <summary>
        /// Maps a local record id to the event its waiters block on. An entry is removed only when
        /// UploadItem signals it, so every waiter on the same id shares one event.
        /// </summary>
        private Dictionary<int, AsyncManualResetEvent> _localIdsToSignal = new Dictionary<int, AsyncManualResetEvent>();

        protected readonly TRepo Repository;

        public virtual async Task<(bool Succeeded, bool TriggerBadgeChecks)> DownloadIfNeeded(DateTimeOffset thisSync, bool shouldDownload, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            //don't download anything if we don't need to
            if (!shouldDownload && LastSynced != DateTimeOffset.MinValue)
            {
                DownloadNotNeeded();

                // Advancing the mark while skipping means the next real download asks only for
                // changes after thisSync.
                LastSynced = thisSync;
                return (true, false);
            }

            var remoteResult = await GetRemoteItems(LastSynced, cancellationToken);
            if (remoteResult.Failure)
            {
                return (false, false);
            }
            var remoteItems = remoteResult.Payload.SafeToArray();

            if (remoteItems.Any())
            {
                var success = SaveItemsLocal(remoteItems, cancellationToken);

                if (!success)
                {
                    return (false, false);
                }
            }

            // Set only after a successful save, so a failed fetch or save retries from the
            // previous mark next time.
            LastSynced = thisSync;
            return (true, remoteItems.Any());
        }

        protected virtual void DownloadNotNeeded()
        {
        }

        public virtual async Task<bool> Upload(CancellationToken cancellationToken = default)
        {
            // The same lock guards UploadItemById, so a single record is never sent twice at once
            // by these two paths.
            using (await _uploadLock.LockAsync(cancellationToken))
            {
                var localResult = GetLocalItemsToSync();
                if (localResult.Failure)
                {
                    return false;
                }

                var itemsToUpload = localResult.Payload.ToList();

                var tripIds = itemsToUpload.Select(l => LocalTripId(l)).Where(t => t.HasValue).Select(t => t!.Value).ToList();
                if (tripIds.Any())
                {
                    // remove any item associated with a trip that hasnt synced yet.
                    var excludedTripsResult = TripRepository.GetTripIdsThatHaveNotSynced();
                    if (excludedTripsResult.Failure)
                    {
                        return false;
                    }

                    // Ids are widened to long? so they compare with LocalTripId's int? result. An
                    // int? boxed value would never equal a long in this HashSet, so the cast is
                    // required for Contains to match.
                    var excludedTripIds = new HashSet<long?>(excludedTripsResult.Payload.Select(i => (long?)i).ToArray());

                    itemsToUpload = itemsToUpload.Where(i => !excludedTripIds.Contains(LocalTripId(i)))
                        .ToList();
                }

                // An empty list is still a success, since nothing was pending.
                if (!itemsToUpload.Any()) return true;

                return await UploadItems(itemsToUpload, cancellationToken);
            }
        }

        protected virtual async Task<bool> UploadItems(IEnumerable<TLocal> itemsToUpload, CancellationToken cancelToken)
        {
            var allUploadsSucceeded = true;
            foreach (var item in itemsToUpload)
            {
                // &= keeps going after a failure, so one bad item doesn't stop the rest. The
                // result is false if any item failed.
                allUploadsSucceeded &= await UploadItem(item, cancelToken);
            }
            return allUploadsSucceeded;
        }

        protected virtual async Task<bool> UploadItem(TLocal item, CancellationToken cancelToken)
        {
            try
            {
                // upload an item the server lacks, and send an item marked to sync again (an edit, an
                // end, a deletion) through its SendItemToServer's update path.
                if (!item.ServerId.HasValue || item.ShouldSync)
                {
                    var uploadResult = await SendItemToServer(item, cancelToken);
                    if (uploadResult.Failure)
                    {
                        return false;
                    }

                    //explicit check in case ServerId is not set after uploading
                    if (!item.ServerId.HasValue)
                    {
                        return false;
                    }
                    
                    var dbResult = await SaveAfterUpload(item);
                    if (dbResult.Failure && !(dbResult is CannotPerformOperationResult)) return false;
                }

                // The following is done even if the item has already synced successfully. 
                // This is to complete any steps that failed previously.
                var result = (AsyncManualResetEvent?) null;
                using (await _localIdsToSignalLock.LockAsync(cancelToken))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    
                    // The event is taken out under the lock but set outside it, so woken waiters
                    // never contend for the lock this method holds.
                    if (_localIdsToSignal.Keys.Contains(item.Id))
                    {
                        result = _localIdsToSignal[item.Id];
                        _localIdsToSignal.Remove(item.Id);
                    }
                }
                
                result?.Set();
            }
            catch (OperationCanceledException)
            {
                //ignore cancellations, dont want to report them as they are expected
            }
            catch (Exception e)
            {
                LoggingService.LogError(e, $"error uploading Item: {item}", nameof(UploadItem), GetType().FullName);
                return false;
            }

            return true;
        }

        public async Task<bool> UploadItemById(int id, CancellationToken cancelToken)
        {
            using (await _uploadLock.LockAsync(cancelToken))
            {
                var result = Repository.Get(id);
                if (result.Failure) return false;
                return await UploadItem(result.Payload, cancelToken);
            }
        }

        protected async Task<ServiceResult> SaveAfterUpload(TLocal item)
        {
            var dbResult = UpdateLocalRecord(item);
            if (dbResult.Failure)
            {
                //ignore it, this just means the repo does not support ISupportUploadResult
                if (dbResult is CannotPerformOperationResult)
                {
                    //do nothing, no results from the upload to save
                }
                else
                {
                    //we don't need to try to upload again later, if this fails we will still have the server id associated, 
                    // so we won't lose the record on the server
                    LoggingService.LogServiceResult(dbResult, $"failed to save upload success to {typeof(TRepo).Name}", 
                        nameof(SaveAfterUpload), GetType().FullName);
                }
            }

            return dbResult;
        }

        /// <summary>
        /// The event is registered before the record is read. This way an upload finishing between
        /// the read and the wait still signals it, and the wake-up is not lost.
        /// </summary>
        public async Task WaitForServerId(int localTripId, CancellationToken cancelToken = default)
        {
            var signal = (AsyncManualResetEvent?)null;
            using (await _localIdsToSignalLock.LockAsync(cancelToken))
            {
                cancelToken.ThrowIfCancellationRequested();

                if (_localIdsToSignal.Keys.Contains(localTripId))
                {
                    signal = _localIdsToSignal[localTripId];
                }
                else
                {
                    signal = new AsyncManualResetEvent(false);
                    _localIdsToSignal.Add(localTripId, signal);
                }
            }

            var fetchResult = Repository.Get(localTripId);
            if (fetchResult.Failure)
            {
                // The event stays registered even when the record is missing or already has a
                // server id. It is cleared only when an upload of that id runs.
                throw new EntityNotFoundException(typeof(TLocal).Name, localTripId);
            }

            if (fetchResult.Payload.ServerId.HasValue)
            {
                return;
            }

            // Waits until UploadItem signals this id. A cancelled token ends the wait with an
            // OperationCanceledException.
            await signal.WaitAsync(cancelToken);
            cancelToken.ThrowIfCancellationRequested();
        }
    }
}
