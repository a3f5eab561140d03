using JalvoTro.Web.Api.Models;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Sync;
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
    /// <summary>   Synchronise down base. </summary>
    ///
    /// <typeparam name="TRepo">    Type of the repository. </typeparam>
    /// <typeparam name="TModel">   Type of the model. </typeparam>
    /// <typeparam name="TLocal">   Type of the local. </typeparam>
    public abstract class SyncDownBase<TRepo, TModel, TLocal> where TRepo : class, ISyncDownRepository<TLocal>
        where TModel : BaseModelSupportsSync<long>
        where TLocal : ISupportsSyncDown, new()
    {
        protected readonly TripRepository TripRepository;
        protected readonly ApiService ApiService;
        private readonly LocalDataService _localDataService;

        protected SyncDownBase()
        {
            TripRepository = Mvx.IoCProvider.Resolve<TripRepository>() ?? throw new ArgumentNullException(nameof(TripRepository));
            ApiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException(nameof(ApiService));
            _localDataService = Mvx.IoCProvider.Resolve<LocalDataService>() ?? throw new ArgumentNullException(nameof(LocalDataService));
            Repository = Mvx.IoCProvider.Resolve<TRepo>() ?? throw new ArgumentNullException(typeof(TRepo).Name);
        }

        private readonly ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();

        /// <summary>
        /// Convert.ToInt64 throws if the remote Id is null.
        /// </summary>
        private long RemoteId(TModel r) => Convert.ToInt64(r.Id);

        protected ServiceResult UpdateLocalRecord(TLocal item)
        {
            return Repository.Update(item);
        }

        protected TLocal MapToLocal(TModel model)
        {
            var local = new TLocal();
            MapToLocal(model, local);
            return local;
        }

        /// <summary>   Map a model to local. </summary>
        ///
        /// <param name="model">    The model. </param>
        /// <param name="local">    The local. </param>
        protected abstract void MapToLocal(TModel model, TLocal local);

        /// <summary>   Saves the items local. </summary>
        ///
        /// <param name="items">                The items. </param>
        /// <param name="cancellationToken">    The cancellation token. </param>
        ///
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public bool SaveItemsLocal(IEnumerable<TModel> items, CancellationToken cancellationToken)
        {
            var itemDict = new Dictionary<int, TModel>();
            foreach (var l in items)
            {
                // Dictionary.Add throws on a duplicate remote id or a null Id, and the cast
                // truncates ids above int range. A batch must hold unique ids that fit in an int.
                itemDict.Add((int)l.Id.Value, l);
            }

            var success = true;
            cancellationToken.ThrowIfCancellationRequested();
            var remoteIds = itemDict.Keys;
            var existingLocalResult = Repository.Get(remoteIds);
            if (existingLocalResult.Failure)
            {
                return false;
            }

            //get the items that weren't found in the local db
            var matchingLocal = existingLocalResult.Payload;
            cancellationToken.ThrowIfCancellationRequested();
            // Local records are matched by their Id against the remote ids, so a local Id here is
            // the server's id for this data.
            var missingServerIds = new HashSet<int>(remoteIds.Where(s => !matchingLocal.Any(l => l.Id == s)).ToArray());

            //insert anything that wasn't found locally
            var locals = itemDict.Where(p => missingServerIds.Contains(p.Key)).Select(p => MapToLocal(p.Value)).ToArray();

            if (locals.Any())
            {
                cancellationToken.ThrowIfCancellationRequested();
                var saveResult = Repository.Insert(locals);
                if (saveResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(saveResult, $"failed to save missing local record to {typeof(TRepo).Name}",
                        nameof(SaveItemsLocal));
                }

                //save any child/related items
                var missingLocalIds = locals.Select(l => l.Id).ToArray();
                // Filters remote items to those just inserted, so InsertProperties receives the
                // new local rows and their source models together.
                ServiceResult serviceResult = InsertProperties(locals, items.Where(i => missingLocalIds.Any(lid => lid == i.Id)).ToArray());
                if (serviceResult.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(serviceResult, "failed to save missing local property records.",
                        nameof(SaveItemsLocal));
                }
            }

            foreach (var l in matchingLocal)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Every matched local row comes from a lookup by these keys, so the indexer is
                // expected to find it.
                var api = itemDict[l.Id];

                //skip the record if the local copy is newer than the api one
                var localLastUpdateTime = l.LastUpdated.ToDtoWithOffsetFromDto(l.LastUpdatedDto);
                // Strictly newer local copies win. When the timestamps are equal the server copy
                // is applied.
                if (localLastUpdateTime > api.LastUpdated)
                {
                    continue;
                }

                //map any changes onto the existing local object
                MapToLocal(api, l);
                var result = Repository.Update(l);
                if (result.Failure)
                {
                    success = false;
                    LoggingService.LogServiceResult(result, $"failed to update existing local record to {typeof(TRepo).Name}",
                        nameof(SaveItemsLocal));
                }
                else
                {
                    //update child lists if we need to
                    var propResult = UpdateProperties(l.Id, api);
                    if (propResult.Failure)
                    {
                        success = false;
                        LoggingService.LogServiceResult(propResult, $"failed to update local record properties.",
                            nameof(SaveItemsLocal));
                    }
                }
            }

            return success;
        }

        /// <summary>   Inserts the properties. </summary>
        ///
        /// <param name="missingLocal"> The missing local. </param>
        /// <param name="items">        The remote items. </param>
        ///
        /// <returns>   A ServiceResult. </returns>
        protected virtual ServiceResult InsertProperties(TLocal[] missingLocal, TModel[] items)
        {
            return ServiceResult.IsSuccess();
        }

        /// <summary>   Updates the properties. </summary>
        ///
        /// <param name="gearItemId">   Identifier for the gear item. </param>
        /// <param name="remote">       The remote. </param>
        ///
        /// <returns>   A ServiceResult. </returns>
        protected virtual ServiceResult UpdateProperties(long gearItemId, TModel remote)
        {
            return ServiceResult.IsSuccess();
        }

        protected string DataName => typeof(TLocal).Name;
        protected string LastSyncKey => $"{DataName}.LastSynced";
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
            set => _localDataService.SaveSetting(LastSyncKey, value.ToString(CultureInfo.InvariantCulture));
        }
        //this value is here for backwards compatible.
        //when we get only get values in the new format, we can remove this
        private readonly string OldLastSyncKey = "SyncService.LastSynced";

        private AsyncLock _uploadLock = new AsyncLock();

        protected readonly TRepo Repository;

        /// <summary>   Downloads the remote items if needed. </summary>
        ///
        /// <param name="thisSync">         this sync. </param>
        /// <param name="shouldDownload">   True if this object should download, false if not. </param>
        /// <param name="cancellationToken">   (Optional) The cancellation token. </param>
        ///
        /// <returns>   True if it succeeds, false if it fails. </returns>
        public virtual async Task<bool> DownloadIfNeeded(DateTimeOffset thisSync, bool shouldDownload, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            //don't download anything if we don't need to
            if (!shouldDownload && LastSynced != DateTimeOffset.MinValue)
            {
                LastSynced = thisSync;
                return true;
            }

            var remoteResult = await GetRemoteItems(LastSynced, cancellationToken);
            if (remoteResult.Failure)
            {
                return false;
            }
            var remoteItems = remoteResult.Payload.SafeToArray();
            var remoteIds = remoteItems.Select(RemoteId).ToArray();

            if (remoteItems.Any())
            {
                var success = SaveItemsLocal(remoteItems, cancellationToken);

                if (!success)
                {
                    return false;
                }
            }

            // Updated only after a successful save, so failures make the next run fetch from the
            // earlier mark again.
            LastSynced = thisSync;
            return true;
        }

        protected abstract Task<ApiServiceResult<TModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken);
    }
}
