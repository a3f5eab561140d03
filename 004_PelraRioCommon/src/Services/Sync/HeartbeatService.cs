/*
 * Runs the app's periodic sync pulse. A timer calls RunPulseJobs, which reads the last successful
 * pulse time from local settings, asks the API for heartbeat info, and publishes it as
 * notifications. SyncAll then downloads reference and user data in a fixed order and uploads local
 * changes. When every download succeeds, the stored time moves forward to the server's
 * CacheRefreshed value. StartService and StopService switch the timer, the image and upload
 * services, and a cancellation source on and off; RunPulseJobs links that source with the caller's
 * token. A static semaphore stops SyncAll calls from overlapping, across all instances.
 */
using JalvoTro.Web.Api.Models.Heartbeat;
using PelraRio.Common.AppStart;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Managers;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Esri;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.Common.Services.Sync.Helpers.Gear;
using PelraRio.Common.Services.Sync.Helpers.Gear.UserGear;
using PelraRio.Common.Services.Sync.Helpers.Tournaments;
using PelraRio.LocalStorage;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MoreLinq;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace PelraRio.Common.Services.Sync
{
    public class HeartbeatService
    {
        private readonly ApiService _apiService;
        private readonly ImageSyncService _imageSyncService;
        private readonly DataUploadService _dataUploadService;
        private readonly LocalDataService _localDataService;
        private readonly IMvxMessenger _messenger;
        private readonly IPreferencesProvider _preferencesProvider;
        /// <summary>
        /// Built without a due time in the constructor, so it does not fire until StartService
        /// calls Change on it.
        /// </summary>
        private readonly Timer _syncTimer;
        private readonly MvxSubscriptionToken _tripEndedToken;
        /// <summary>
        /// StartService replaces this source and StopService cancels it, which ends any pulse
        /// already running through the linked token in RunPulseJobs.
        /// </summary>
        private CancellationTokenSource _syncCancelTokenSource;
        /// <summary>
        /// Guards StartService and StopService so that calling either one twice in a row has no
        /// effect.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Resolved from configuration on every read, so a new interval takes effect at the next
        /// Change call that uses it.
        /// </summary>
        private TimeSpan DefaultInterval
        {
            get
            {
                var appConfig = Mvx.IoCProvider.Resolve<IAppConfig>();
                return appConfig.PulseInterval;
            }
        }

        private readonly NotificationState _notificationState = Mvx.IoCProvider.Resolve<NotificationState>();
        private readonly SyncWaypoints _syncWaypoints = Mvx.IoCProvider.Resolve<SyncWaypoints>();
        private readonly SyncTrips _syncTrips = Mvx.IoCProvider.Resolve<SyncTrips>();
        private readonly SyncWeather _syncWeather = Mvx.IoCProvider.Resolve<SyncWeather>();
        private readonly SyncTripPathPoints _syncTripPathPoints = Mvx.IoCProvider.Resolve<SyncTripPathPoints>();
        private readonly SyncTripCasts _syncTripCasts = Mvx.IoCProvider.Resolve<SyncTripCasts>();
        private readonly SyncTripMethods _syncTripMethods = Mvx.IoCProvider.Resolve<SyncTripMethods>();
        private readonly SyncTripTimeTracking _syncTripTimeTracking = Mvx.IoCProvider.Resolve<SyncTripTimeTracking>();
        private readonly SyncBrands _syncBrands = new SyncBrands();
        private readonly SyncColors _syncColors = new SyncColors();
        private readonly SyncGearItems _syncGearItems = new SyncGearItems();
        private readonly SyncGearFamilies _syncGearFamilies = new SyncGearFamilies();
        private readonly SyncGearCategories _syncGearCategories = new SyncGearCategories();
        private readonly SyncGearTypes _syncGearTypes = new SyncGearTypes();
        private readonly SyncSpecies _syncSpecies = new SyncSpecies();
        private readonly SyncSubSpecies _syncSubSpecies = new SyncSubSpecies();
        private readonly SyncUserGear _syncUserGear = Mvx.IoCProvider.Resolve<SyncUserGear>();
        private readonly SyncUserRigs _syncUserRigs = Mvx.IoCProvider.Resolve<SyncUserRigs>();
        private readonly SyncUserBadges _syncUserBadges = Mvx.IoCProvider.Resolve<SyncUserBadges>();
        private readonly SyncTournaments _syncTournaments = Mvx.IoCProvider.Resolve<SyncTournaments>();
        private readonly SyncParticipants _syncParticipants = Mvx.IoCProvider.Resolve<SyncParticipants>();
        private readonly SyncPacks _syncPacks = Mvx.IoCProvider.Resolve<SyncPacks>();
        /// <summary>
        /// Static with a count of 1, so only one SyncAll across all instances can hold it at a
        /// time.
        /// </summary>
        private static SemaphoreSlim _syncSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Each resolved dependency that comes back null throws ArgumentNullException, so
        /// construction fails before the timer or the subscription exist.
        /// </summary>
        public HeartbeatService()
        {
            _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>() ??
                                throw new ArgumentNullException(nameof(ImageSyncService));
            _dataUploadService = Mvx.IoCProvider.Resolve<DataUploadService>() ??
                                 throw new ArgumentNullException(nameof(DataUploadService));
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ??
                          throw new ArgumentNullException(nameof(ApiService));
            _localDataService = Mvx.IoCProvider.Resolve<LocalDataService>() ??
                                throw new ArgumentNullException(nameof(LocalDataService));
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>() ??
                                throw new ArgumentNullException(nameof(IMvxMessenger));
            var catchRepository = Mvx.IoCProvider.Resolve<ICatchRepository>() ??
                                  throw new ArgumentNullException(nameof(ICatchRepository));
            var weatherConditionsRepository = Mvx.IoCProvider.Resolve<WeatherConditionsRepository>() ??
                                              throw new ArgumentNullException(nameof(WeatherConditionsRepository));

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _preferencesProvider = Mvx.IoCProvider.Resolve<IPreferencesProvider>();
            _syncTimer = new Timer(HandleSyncTimer);
            // The token is kept in a field because the MvvmCross messenger drops a subscription
            // once its token is garbage collected.
            _tripEndedToken = _messenger.Subscribe<TripEndedMessage>(HandleTripEnd);
            _syncCancelTokenSource = new CancellationTokenSource();
        }

        public void StartService()
        {

            if(_started) 
                return;

            // The first pulse comes one second after start, and later ones follow every
            // DefaultInterval.
            _syncTimer.Change(TimeSpan.FromSeconds(1), DefaultInterval);

            // A source cancelled by an earlier StopService cannot be reused, so a fresh one is
            // created for each start.
            _syncCancelTokenSource?.Dispose();
            _syncCancelTokenSource = new CancellationTokenSource();
            
            _imageSyncService.Start();
            _dataUploadService.Start();

            _started = true;
        }

        public void StopService()
        {
            if(!_started) 
                return;

            _imageSyncService.Stop();
            _dataUploadService.Stop();
            // Passing -1 for both values stops future ticks, but a callback that is already
            // running keeps going until the cancel below reaches it.
            _syncTimer.Change(-1, -1);
            _syncCancelTokenSource?.Cancel();
            _started = false;
        }

        /// <summary>
        /// The timer calls this, and callers can also call it directly with their own token. It
        /// stops early if the API call fails or is cancelled.
        /// </summary>
        public async Task RunPulseJobs(CancellationToken cancelToken = default)
        {
            // The linked token is cancelled by either StopService or the caller, whichever comes
            // first.
            var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(_syncCancelTokenSource.Token, cancelToken);

            // MinValue stands for "never synced". SyncAll treats it as a full sync and publishes a
            // progress message for it.
            DateTimeOffset lastPulse = DateTimeOffset.MinValue;
            var lastPulseRequest = _localDataService.GetSetting(SettingsKeys.LastPulse);
            if (lastPulseRequest.Success && DateTimeOffset.TryParse(lastPulseRequest.Payload, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset parsedLastPulse))
            {
                lastPulse = parsedLastPulse;
            }
            else
            {
                // A missing or unparsable setting is overwritten with MinValue, so later reads
                // find a value that parses.
                _localDataService.SaveSetting(SettingsKeys.LastPulse, lastPulse.ToString(CultureInfo.InvariantCulture));
            }

            DateTimeOffset thisPulse = DateTimeOffset.Now;

            ServiceResult<HeartbeatResponseModel> pulseInfoRequest;
            try
            {
                pulseInfoRequest = await GetPulseInfo(lastPulse, linkedCts.Token);
            }
            catch (OperationCanceledException)
            {
                // The exception is rethrown only when the caller's own token was cancelled;
                // cancellation from StopService ends the pulse quietly.
                cancelToken.ThrowIfCancellationRequested();
                return;
            }

            // On failure nothing is published or synced and LastPulse is left unchanged, so the
            // next pulse asks again from the same time.
            if (pulseInfoRequest.Failure)
            {
                pulseInfoRequest.LogServiceResult("Error getting pulse info from api");
                return;
            }

            var newestHeartbeat = pulseInfoRequest.Payload;
            _notificationState.SetNewestHeartbeat(newestHeartbeat);

            _messenger.Publish(new NotificationsMessage(this, newestHeartbeat));

            try
            {
                // The server's CacheRefreshed is passed as the sync time instead of the local
                // clock. It is saved only when every download succeeded. For example, if one
                // download fails, LastPulse stays at its old value, and the next pulse requests
                // all changes since then again.
                bool downloadSucceeded = await SyncAll(lastPulse, newestHeartbeat, newestHeartbeat.CacheRefreshed, linkedCts.Token);
                if (downloadSucceeded)
                {
                    _localDataService.SaveSetting(SettingsKeys.LastPulse, newestHeartbeat.CacheRefreshed.ToString(CultureInfo.InvariantCulture));
                }

                // The image pulse runs after the data sync whether or not the downloads succeeded.
                await _imageSyncService.Pulse();
            }
            catch (OperationCanceledException)
            {
                //No-OP
            }
            catch (Exception ex)
            {
                ex.LogException();
            }

            // These steps run whenever the heartbeat itself succeeded, even if the sync was
            // cancelled or failed.
            EsriService.ResetCredential(newestHeartbeat.EsriToken);
            UploadLocalDBBackupIfNeeded(newestHeartbeat);
            SetRequestRatingFlagIfNeeded(newestHeartbeat);
            SetPopupAdFlagIfNeeded(newestHeartbeat);
        }

        private void HandleSyncTimer(object state)
        {
            // The returned task is not awaited, so a slow pulse can still be running when the next
            // tick starts another one. The semaphore check in SyncAll then makes the second sync
            // return false.
            RunPulseJobs();
        }

        private void HandleTripEnd(TripEndedMessage message)
        {
            // Fires a pulse right away when a trip ends, then goes back to the normal interval.
            _syncTimer.Change(TimeSpan.Zero, DefaultInterval);
        }

        private Task<ApiServiceResult<HeartbeatResponseModel>> GetPulseInfo(DateTimeOffset lastPulse, CancellationToken cancelToken)
        {
            return _apiService.HeartbeatPulse(lastPulse, cancelToken);
        }

        private void UploadLocalDBBackupIfNeeded(HeartbeatResponseModel pulseInfo)
        {
            // The server decides on each pulse whether a database backup is sent.
            if (pulseInfo.ShouldUploadDbFile)
            {
                App.SendDatabaseBackup();
            }
        }

        private void SetRequestRatingFlagIfNeeded(HeartbeatResponseModel pulseInfo)
        {
            if (pulseInfo.ShouldRequestFeedback)
            {
                // The value is saved as the string "True". This method only ever sets the flag and
                // never clears it.
                _localDataService.SaveSetting("App.ShouldRequestFeedback", true.ToString());
            }
        }

        private void SetPopupAdFlagIfNeeded(HeartbeatResponseModel pulseInfo)
        {
            if (pulseInfo.ShouldPremiumUpsell)
            {
                // Same pattern as the feedback flag: set to "True" when the server asks, and never
                // cleared here.
                _localDataService.SaveSetting("App.ShouldPresentPremiumUpsell", true.ToString());
            }
        }

        private void TriggerAllBadgeChecks()
        {
            Mvx.IoCProvider.Resolve<IBadgesService>().TriggerAllBadgeChecks();
        }

        /// <summary>
        /// Returns true only if every download step succeeded. Upload results do not affect the
        /// return value. Each path that gets past the semaphore publishes a SyncMessage, except the
        /// logged-out early return.
        /// </summary>
        private async Task<bool> SyncAll(DateTimeOffset lastPulse, HeartbeatResponseModel pulseInfo, DateTimeOffset thisSync, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                // A sync cancelled before it starts is reported as failed, without touching the
                // semaphore.
                _messenger.Publish(new SyncMessage(this, false));
                return false;
            }

            // If another sync holds the semaphore, this returns false without publishing, so the
            // caller keeps the old LastPulse.
            if (_syncSemaphore.CurrentCount == 0)
                return false;

            await _syncSemaphore.WaitAsync();

            try
            {
                // This return is inside the try block, so the finally block still releases the
                // semaphore.
                if (!LoginManager.UserIsLoggedIn)
                    return false;

                // Waits until the network is back. The token can end the wait, and the catch below
                // turns that into a failed sync.
                await ConnectivityHelper.WaitForConnectivity(cancellationToken);

                // Each step below uses &=, which always evaluates its right side, so every
                // download still runs after an earlier one has failed; only the combined result
                // records the failure.
                bool downloadSucceeded = true;
                bool triggerBadgeChecks = false;
                var tackleUpdates = pulseInfo.TackleUpdates;

                downloadSucceeded &= await _syncGearTypes.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchGearTypes, cancellationToken);
                downloadSucceeded &= await _syncGearCategories.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchGearCategories, cancellationToken);
                downloadSucceeded &= await _syncBrands.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchBrands, cancellationToken);
                downloadSucceeded &= await _syncColors.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchColors, cancellationToken);
                downloadSucceeded &= await _syncGearFamilies.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchGearFamilies, cancellationToken);
                downloadSucceeded &= await _syncGearItems.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchGearItems, cancellationToken);
                // Species and sub-species both use the same ShouldFetchSpecies flag from the
                // server.
                downloadSucceeded &= await _syncSpecies.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchSpecies, cancellationToken);
                downloadSucceeded &= await _syncSubSpecies.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchSpecies, cancellationToken);

				// Tournaments and participants are always passed true, so the helpers themselves
				// decide whether to fetch.
				downloadSucceeded &= await _syncTournaments.DownloadIfNeeded(thisSync, true, cancellationToken);
				downloadSucceeded &= (await _syncParticipants.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;

                // A MinValue lastPulse means no sync has ever succeeded. The progress message goes
                // out before the user data downloads below, which are the bulk of a full sync.
                if (DateTimeOffset.MinValue == lastPulse)
                {
                    // send message to app that we are doing a full sync, so it can display progress
                    _messenger.Publish(new SyncMessage(this));
                }

                {
                    // Each braced block gives its own result variable a separate scope, so the
                    // same name can be reused. User gear and rigs both use ShouldFetchUserGear.
                    var result = await _syncUserGear.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchUserGear, cancellationToken);
                    downloadSucceeded &= result.Succeeded;
                    // Any one helper asking for badge checks is enough to set this flag.
                    triggerBadgeChecks |= result.TriggerBadgeChecks;
                }
                {
                    var result = await _syncUserRigs.DownloadIfNeeded(thisSync, tackleUpdates.ShouldFetchUserGear, cancellationToken);
                    downloadSucceeded &= result.Succeeded;
                    triggerBadgeChecks |= result.TriggerBadgeChecks;
                }
                {
                    var result = await _syncTrips.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchTrips, cancellationToken);
                    downloadSucceeded &= result.Succeeded;
                    triggerBadgeChecks |= result.TriggerBadgeChecks;
                }
                {
                    var result = await _syncWeather.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchWeather, cancellationToken);
                    downloadSucceeded &= result.Succeeded;
                    triggerBadgeChecks |= result.TriggerBadgeChecks;
                }
                {
                    var result = await _syncWaypoints.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchWaypoints, cancellationToken);
                    downloadSucceeded &= result.Succeeded;
                    triggerBadgeChecks |= result.TriggerBadgeChecks;
                }

                downloadSucceeded &= (await _syncPacks.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;
                downloadSucceeded &= (await _syncTripPathPoints.DownloadIfNeeded(thisSync, pulseInfo.ShouldFetchTripPath, cancellationToken)).Succeeded;
                downloadSucceeded &= (await _syncTripCasts.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;
                downloadSucceeded &= (await _syncTripMethods.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;
                downloadSucceeded &= (await _syncTripTimeTracking.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;
                downloadSucceeded &= (await _syncUserBadges.DownloadIfNeeded(thisSync, true, cancellationToken)).Succeeded;

                // Upload changes
                await _syncUserGear.Upload(cancellationToken);
                // Uploads start after all downloads, beginning with user gear just above. Their
                // results are not checked, so a failed upload does not change the returned value.
                await _syncUserRigs.Upload(cancellationToken);
                await _syncTrips.Upload(cancellationToken);
                await _syncWeather.Upload(cancellationToken);
                await _syncWaypoints.Upload(cancellationToken);
                await _syncTripPathPoints.Upload(cancellationToken);
                await _syncTripCasts.Upload(cancellationToken);
                await _syncTripMethods.Upload(cancellationToken);
                await _syncTripTimeTracking.Upload(cancellationToken);
                await _syncUserBadges.Upload(cancellationToken);
                await _syncParticipants.Upload(cancellationToken);

                // Trips is uploaded again only when this check returns trips. The fully-synced
                // message goes out only if that second upload succeeds, and it lists only the
                // trips now marked IsFullySynced.
                List<Trip> syncableTrips = _syncTrips.CheckForFullySyncedTripsAndStuckItems();
                if (syncableTrips.Any())
                {
                    bool tripUploadSucceeded = await _syncTrips.Upload(cancellationToken);
                    if (tripUploadSucceeded)
                    {
                        // Trigger TripExportMessages in case some trips are now fully synced and can be exported
                        _messenger.Publish(new TripsFullySyncedMessage(this, syncableTrips.Where(t => t.IsFullySynced == true)));
                    }
                }

                // Badge checks need both a clean download and at least one helper that asked for
                // them.
                if (downloadSucceeded && triggerBadgeChecks)
                {
                    TriggerAllBadgeChecks();
                }

                // Reports the overall download result to subscribers, whatever the uploads did.
                _messenger.Publish(new SyncMessage(this, downloadSucceeded));

                return downloadSucceeded;
            }
            catch (Exception ex)
            {
                // Cancellation is not logged, but it is still reported to subscribers as a failed
                // sync.
                if (!(ex is OperationCanceledException))
                {
                    ex.LogException();
                }

                _messenger.Publish(new SyncMessage(this, false));
                return false;
            }
            finally
            {
                // Runs on every path that acquired the semaphore, including the logged-out return
                // and any exception.
                _syncSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns true when the device reports no connection. When it is connected, it calls
        /// DataManager.RefreshTokenIfNeeded first and then returns false.
        /// </summary>
        public static bool HasNoNetworkConnectivity()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                return true;
            }

            DataManager.RefreshTokenIfNeeded();
            return false;
        }

        /// <summary>
        /// Builds the settings key "SyncService.LastPulse" from a shared prefix.
        /// </summary>
        private struct SettingsKeys
        {
            private const string Prefix = "SyncService.";
            public const string LastPulse = Prefix + nameof(LastPulse);
        }
    }
}
