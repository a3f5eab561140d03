using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models.Tournaments;
using PelraRio.LocalStorage.Repository.Tournaments;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers.Tournaments
{
    /// <summary>
    /// Sync helper for tournaments
    /// </summary>
    public class SyncTournaments
    {
        private readonly LocalDataService _localDataService;
        private readonly ApiService ApiService;
        private readonly TournamentRepository Repository;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// The setting key under which the last successful download time is stored; changing it
        /// forces a full download on the next sync.
        /// </summary>
        protected string LastSyncKey => "Tournament.LastSynced";

        #region Constructors and Destructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SyncTournaments()
        {
            // Dependencies are resolved through the MvvmCross container, so this class can only be
            // built after those registrations exist.
            _localDataService = Mvx.IoCProvider.Resolve<LocalDataService>() ?? throw new ArgumentNullException("LocalDataService");
            Repository = Mvx.IoCProvider.Resolve<TournamentRepository>() ?? throw new ArgumentNullException(typeof(TournamentRepository).Name);
            ApiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException("ApiService");
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>() ?? throw new ArgumentNullException("_messenger");
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// If needed, download latest tournament data from the server and returns a boolean indicating that the download was successful.
        /// </summary>
        /// <param name="thisSync">Returns the sync built from the server data and is only used if it is the first time the sync has pulled downdata</param>
        /// <param name="shouldDownload">True to execute the download, false to simply set this sync's timestamp on the local device</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>True, if the download occurred successfully or is not needed, false of the download was needed but did not occur successfully.</returns>
        public virtual async Task<bool> DownloadIfNeeded(DateTimeOffset thisSync, bool shouldDownload, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            //No download if not requested and already previously downloaded
            if (!shouldDownload && LastSynced != DateTimeOffset.MinValue)
            {
                LastSynced = thisSync;
                return true;
            }

            //Attempt to download from server 
            var remoteResult = await GetRemoteItems(LastSynced, cancellationToken);
            if (remoteResult.Failure)
            {
                return false;
            }

            //Save locally
            var remoteItems = remoteResult.Payload.SafeToArray();
            // An empty reply still moves the sync time forward, but no message is published.
            if (remoteItems.Any())
            {
                var success = SaveItemsLocal(remoteItems, cancellationToken);

                // The sync time stays unchanged on failure, so the same range is downloaded again
                // next time.
                if (!success)
                {
                    return false;
                }

                _messenger.Publish(new TournamentsSyncMessage(this));
            }

            // Uses the caller's time rather than the current time, so changes made on the server
            // during the download fall inside the next window.
            LastSynced = thisSync;
            return true;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// A missing or unreadable setting reads as MinValue, which means nothing has been
        /// downloaded yet. Values are written with the invariant culture so they parse back the
        /// same way.
        /// </summary>
        private DateTimeOffset LastSynced
        {
            get
            {
                var lastSyncResult = _localDataService.GetSetting(LastSyncKey);
                if (lastSyncResult.Success 
                    && DateTimeOffset.TryParse(lastSyncResult.Payload, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lastSync))
                {
                    return lastSync;
                }

                return DateTimeOffset.MinValue;
            }
            set => _localDataService.SaveSetting(LastSyncKey, value.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Save items downloaded from the server to the local database.
        /// </summary>
        /// <returns>True if the save was successful (no exception, no missed records), false if there were </returns>
        private bool SaveItemsLocal(System.Collections.Generic.IEnumerable<TournamentModel> items, CancellationToken cancellationToken)
        {
            items = items.SafeToArray();

            var success = true;

            // Items without an id throw here. Unlike participants, tournaments keep the server id
            // as their local Id.
            var serverIds = new HashSet<long>(items.Select(i => i.Id.Value));
            cancellationToken.ThrowIfCancellationRequested();

            // Update the records we have
            var localResult = Repository.GetByServerIds(serverIds);
            if (localResult.Failure) return false;
            var locals = localResult.Payload;
            cancellationToken.ThrowIfCancellationRequested();

            // Check for missing records
            var missingServerIds = new HashSet<long>(serverIds.Except(locals.Select(l => l.Id)));
            // Deferred until Insert enumerates it, so each new tournament is mapped at insert
            // time.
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
                // Single throws on a duplicate server id in one download, after the inserts above
                // have already run.
                var remote = items.Single(p => p.Id != null && p.Id.Value == local.Id);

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

            return success;
        }

        private Task<ApiServiceResult<TournamentModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedTournaments(lastSync, cancelToken);
        }
        #endregion
        #region Mapping
        private Tournament MapToLocal(TournamentModel model)
        {
            var tmp = new Tournament();
            MapToLocal(model, tmp);
            return tmp;
        }

        private void MapToLocal(TournamentModel model, Tournament tournament)
        {
            tournament.Id = model.Id.Value;
            tournament.Name = model.Name;
            tournament.Description = model.Description;
            tournament.Participants = model.Participants;
            tournament.TournamentType = model.TournamentType;
            tournament.ImageUrl = model.ImageUrl;
            tournament.Start = model.Start.Ticks;
            tournament.StartDto = model.Start.ToStringWithMs();
            tournament.End = model.End.Ticks;
            tournament.EndDto = model.End.ToStringWithMs();
            tournament.LastUpdated = model.LastUpdated.Ticks;
            tournament.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            tournament.Deleted = model.Deleted?.Ticks;
            tournament.DeletedDto = model.Deleted?.ToStringWithMs();

            tournament.TargetCatchCount = model.TargetCatchCount; 
            tournament.IsActive = model.IsActive; 
            tournament.RewardsDescription = model.RewardsDescription;

        }
        #endregion
    }
}
