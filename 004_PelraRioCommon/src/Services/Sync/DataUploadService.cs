/*
 * Holds local records queued for upload and sends them one at a time on a single long-running
 * background loop. Start creates the queue, the cancellation source and the loop task, and callers
 * enqueue items by type and id. Stop cancels the loop and awaits it. For each item, the loop waits
 * for a logged-in user and for network reachability, then picks a lazily resolved sync helper by
 * the item's type. It publishes a SyncMessage with the outcome, and items tagged with a trip id
 * also trigger a check for trips that have become fully synced.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Sync.Helpers;
using PelraRio.Common.Services.Sync.Helpers.Gear.UserGear;
using PelraRio.Common.Services.Sync.Helpers.Tournaments;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Trips;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Nito.AsyncEx;
using Plugin.Connectivity;
using PelraRio.LocalStorage.Models.Tournaments;

namespace PelraRio.Common.Services.Sync
{
    public class DataUploadService
    {
	    /// <summary>
	    /// Each helper is resolved from the container only on first use, so only the types that are
	    /// actually uploaded get their helper built.
	    /// </summary>
	    private readonly Lazy<SyncWaypoints> _syncWaypoints = new Lazy<SyncWaypoints>(() => Mvx.IoCProvider.Resolve<SyncWaypoints>());
	    private readonly Lazy<SyncTrips> _syncTrips = new Lazy<SyncTrips>(() => Mvx.IoCProvider.Resolve<SyncTrips>());
	    private readonly Lazy<SyncWeather> _syncWeather = new Lazy<SyncWeather>(() => Mvx.IoCProvider.Resolve<SyncWeather>());
	    private readonly Lazy<SyncTripPathPoints> _syncTripPathPoints = new Lazy<SyncTripPathPoints>(() => Mvx.IoCProvider.Resolve<SyncTripPathPoints>());
	    private readonly Lazy<SyncTripCasts> _syncTripCasts = new Lazy<SyncTripCasts>(() => Mvx.IoCProvider.Resolve<SyncTripCasts>());
	    private readonly Lazy<SyncTripMethods> _syncTripMethods = new Lazy<SyncTripMethods>(() => Mvx.IoCProvider.Resolve<SyncTripMethods>());
	    private readonly Lazy<SyncTripTimeTracking> _syncTripTimeTracking = new Lazy<SyncTripTimeTracking>(() => Mvx.IoCProvider.Resolve<SyncTripTimeTracking>());
	    private readonly Lazy<SyncUserBadges> _syncUserBadges = new Lazy<SyncUserBadges>(() => Mvx.IoCProvider.Resolve<SyncUserBadges>());
	    private readonly Lazy<SyncParticipants> _syncParticipants = new Lazy<SyncParticipants>(() => Mvx.IoCProvider.Resolve<SyncParticipants>());
	    private readonly Lazy<SyncUserGear> _syncUserGear = new Lazy<SyncUserGear>(() => Mvx.IoCProvider.Resolve<SyncUserGear>());
	    private readonly Lazy<SyncUserRigs> _syncUserRigs = new Lazy<SyncUserRigs>(() => Mvx.IoCProvider.Resolve<SyncUserRigs>());
        private readonly IMvxMessenger _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

        // we'll check for connectivity every 5 seconds until we have it
        static readonly TimeSpan _reachabilityPollingPeriod        = TimeSpan.FromSeconds(5);

        private readonly Lazy<ApiService> _apiService = new Lazy<ApiService>(() => Mvx.IoCProvider.Resolve<ApiService>());

        /// <summary>
        /// Start builds a new queue each time, so anything still queued from an earlier run is
        /// dropped, and Enqueue before the first Start fails on a null queue.
        /// </summary>
        AsyncProducerConsumerQueue<SyncItem> _uploadQueue;

        /// <summary>
        /// Keeps a second Start from launching a second loop and lets Stop return at once when
        /// nothing runs.
        /// </summary>
        private bool _running = false;

        private CancellationTokenSource _canceller;
        private Task                    _uploadTask;

        public void Start()
        {
            if(!_running)
            {
                _running = true;
                _canceller = new CancellationTokenSource();
                _uploadQueue = new AsyncProducerConsumerQueue<SyncItem>();
                // StartNew with an async lambda returns a Task<Task>; Unwrap makes _uploadTask
                // complete when the loop ends.
                _uploadTask  = Task.Factory.StartNew(() => UploadTask(_canceller.Token), TaskCreationOptions.LongRunning).Unwrap();
            }
        }

        public async Task Stop()
        {
            if(!_running)
                return;

            _running = false;
            // The current instances are held in locals so that a Start during the await below,
            // which installs new ones, is not undone by the cleanup.
            var canceller = _canceller;
            var uploadTask = _uploadTask;
            canceller.Cancel();
            // The loop catches its own cancellation and breaks, so this await completes normally
            // rather than throwing.
            await uploadTask;

            canceller.Dispose();
            // The field is cleared only if it still holds the instance from this run, leaving any
            // newer one in place.
            if (_canceller == canceller)
                _canceller = null;

            uploadTask.Dispose();
            if (_uploadTask == uploadTask)
            {
                _uploadTask = null;
                _running = false;
            }
        }

        private Task Enqueue(SyncItem item)
        {
            return _uploadQueue.EnqueueAsync(item);
        }

		/// <summary>
		/// A non-null tripId marks the item as part of a trip, which makes the loop check
		/// afterwards for trips that are now fully synced.
		/// </summary>
		public Task Enqueue(Type type, int id, long? tripId = null) => Enqueue(new SyncItem(type, id, tripId));
	    /// <summary>
	    /// The id comes from the item itself, and typeof(T) is the static type, which is what the
	    /// dispatch in the loop matches against.
	    /// </summary>
	    public Task Enqueue<T>(T item, long? tripId = null) where T : BaseSupportsFullSync<long> => Enqueue(typeof(T), item.Id, tripId);

        private async Task UploadTask(CancellationToken cancelToken)
        {
            while (true)
            {
                try
                {
					cancelToken.ThrowIfCancellationRequested();
					// A false result means the queue will produce no more items, and the loop
					// ends.
					var couldConsume = await _uploadQueue.OutputAvailableAsync(cancelToken);

					// If the user is logged out the loop exits and leaves the items queued, while
					// _running stays true, so Start does nothing until Stop has run.
					if (!couldConsume || !LoginManager.UserIsLoggedIn)
						break;

					// wait for connectivity (we'll loop until we have it)
					await ConnectivityHelper.WaitForReachability(_apiService.Value, _reachabilityPollingPeriod, cancelToken);

					// Dequeuing only after reachability keeps the item in the queue for the whole
					// offline wait.
					var item = await _uploadQueue.DequeueAsync(cancelToken);

					var success = false;

					// Each helper accepts both the domain type and the local-storage type of the
					// same record, and the Waypoint branch also takes Catch.
					if (item.Type == typeof(Domain.UserGear.UserGear) || item.Type == typeof(LocalStorage.Models.UserGear.UserGear))
                    {
	                    success = await _syncUserGear.Value.UploadItemById(item.Id, cancelToken);
                    }
                    else if (item.Type == typeof(Domain.UserGear.UserRig) || item.Type == typeof(LocalStorage.Models.UserGear.UserRig))
                    {
	                    success = await _syncUserRigs.Value.UploadItemById(item.Id, cancelToken);
                    }
					else if (item.Type == typeof(Domain.Trip) || item.Type == typeof(PelraRio.LocalStorage.Models.Trips.Trip))
                    {
						success = await _syncTrips.Value.UploadItemById(item.Id, cancelToken);
                    }
                    else if (item.Type == typeof(Domain.WeatherConditions) || item.Type == typeof(PelraRio.LocalStorage.Models.WeatherConditions))
                    {
                        success = await _syncWeather.Value.UploadItemById(item.Id, cancelToken);
                    }
                    else if (item.Type == typeof(Domain.Waypoint) || item.Type == typeof(LocalStorage.Models.Waypoint) || item.Type == typeof(Domain.Catch) || item.Type == typeof(LocalStorage.Models.Catch))
                    {
                        success = await _syncWaypoints.Value.UploadItemById(item.Id, cancelToken);
                    }
                    else if (item.Type == typeof(LocalStorage.Models.Trips.TripPathPoint) || item.Type == typeof(Domain.PathPoint))
                    {
						success = await _syncTripPathPoints.Value.UploadItemById(item.Id, cancelToken);
					}
					else if (item.Type == typeof(LocalStorage.Models.Trips.TripCast) || item.Type == typeof(Domain.Cast))
					{
						success = await _syncTripCasts.Value.UploadItemById(item.Id, cancelToken);
					}
					else if (item.Type == typeof(LocalStorage.Models.Trips.TripMethod) || item.Type == typeof(Domain.Method))
					{
						success = await _syncTripMethods.Value.UploadItemById(item.Id, cancelToken);
					}
					else if (item.Type == typeof(LocalStorage.Models.Trips.TripTimeTracking) || item.Type == typeof(Domain.TripTimeTrack))
					{
						success = await _syncTripTimeTracking.Value.UploadItemById(item.Id, cancelToken);
					}
					else if (item.Type == typeof(UserBadge) || item.Type == typeof(Domain.UserBadge))
					{
						success = await _syncUserBadges.Value.UploadItemById(item.Id, cancelToken);
					}
					else if (item.Type == typeof(Participant))
					{
						success = await _syncParticipants.Value.UploadItemById(item.Id, cancelToken);
					}
					else
                        LoggingService.LogException(new NotImplementedException($"Type unsupported for upload: {item.Type}"));

					// A failed or unsupported item is not queued again, so it is dropped after the
					// false SyncMessage.
					if (!success)
                    {
                        _messenger.Publish(new SyncMessage(this, false));
                        continue;
                    }

                    if (item.TripId.HasValue)
                    {
                        // Runs after any successful trip-tagged item and re-uploads every trip the
                        // helper returns, so the finished trip record goes to the server.
                        var hasFullySynced = _syncTrips.Value.CheckForFullySyncedTripsAndStuckItems();

						foreach (var tripSync in hasFullySynced)
						{
							success = await _syncTrips.Value.UploadItemById(tripSync.Id, cancelToken);

							//Only publish an event if sync was successful and IsFullySynced is true
							if (success && tripSync.IsFullySynced.Value)
							{
								_messenger.Publish(new TripsFullySyncedMessage(this, tripSync.SafeYield()));
							}
						}
                    }



                    // This reports the original item's success, because the outcomes of the trip
                    // re-uploads above are not checked at this point.
                    _messenger.Publish(new SyncMessage(this, true));
                }
                catch (OperationCanceledException)
                {
                    // A cancellation that does not come from this loop's token, such as one raised
                    // inside a helper, is swallowed and the loop goes on.
                    if(cancelToken.IsCancellationRequested)
                        break;
                }
                catch (Exception anything)
                {
                    // Any other error is logged and the loop continues, and an item that was
                    // already dequeued is lost.
                    LoggingService.LogException(anything, "Error in UploadTask");
                }
            }
        }
    }
}
