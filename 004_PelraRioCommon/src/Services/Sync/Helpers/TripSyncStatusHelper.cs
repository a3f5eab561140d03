/*
 * Combines the sync state of one trip's child records into a single TripItemsSyncStatus.
 * AllChildrenSynced runs six category lookups in a fixed order. Each lookup resolves its
 * repository or data service from the MvvmCross IoC container at call time and goes through
 * SafeGetItemSyncStatus, which logs a failed ServiceResult and returns null. A null result counts
 * as synced and not stuck.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Trips;
using PelraRio.Common.Services.Data;
using MvvmCross;

namespace PelraRio.Common.Services.Sync.Helpers
{
    using SyncStatusFunc = Func<int, TripItemsSyncStatus>;
    public static class TripSyncStatusHelper
    {
        public static TripItemsSyncStatus AllChildrenSynced(int tripId)
        {
            // These starting values mean that if every lookup returns null, the trip reports all
            // synced and nothing stuck.
            var allItemsSynced = true; // default to true!
            var anyItemsStuck = false;

            // Now chain all of the sync statuses together if we're still OK
            var statusFunctions = new List<SyncStatusFunc>()
            {
                GetSyncStatusCasts,
                GetSyncStatusMethods,
                GetSyncStatusCatchesAndWaypoints,
                GetSyncStatusTimeTracking,
                GetSyncStatusWeather,
                GetSyncStatusTripPaths
            };

            foreach (var func in statusFunctions)
            {
                var statusResult = func.Invoke(tripId); // could be null
                // The flags only move one way: &= can only clear AllItemsSynced and |= can only
                // set AnyItemsStuck. For example, casts (true,false), methods (false,false), then
                // catches (true,true) give (false,true) after the third lookup.
                allItemsSynced &= statusResult?.AllItemsSynced ?? true;
                anyItemsStuck |= statusResult?.AnyItemsStuck ?? false;
                // Once both flags reach their final values no later lookup can change them, so the
                // remaining lookups are skipped; in the example above, time tracking, weather and
                // paths never run.
                if (!allItemsSynced && anyItemsStuck) return new TripItemsSyncStatus(allItemsSynced, anyItemsStuck);
            }
            
            return new TripItemsSyncStatus(allItemsSynced, anyItemsStuck);
        }
        
        // This one is a bit more fun because we call a passthrough method from the data service,
        // which should not throw exceptions so let's log them here and keep the result null
        private static Func<TripItemsSyncStatus> SafeGetItemSyncStatus(Func<ServiceResult<TripItemsSyncStatus>> func, [CallerMemberName] string caller = null)
        {
            // Returns a deferred lambda; each getter below invokes it immediately, so the
            // underlying call runs once per AllChildrenSynced pass.
            return () =>
            {
                var r = func();
                if (r.Success)
                {
                    return r.Payload;
                }

                // The caller name passed in labels which category failed; returning null lets
                // AllChildrenSynced fall back to its neutral defaults instead of failing the whole
                // check.
                LoggingService.LogServiceResult(r, $"Exception checking {caller} sync status");
                return null;
            };
        }

        // We inject the repositories in case they're out of scope
        private static TripItemsSyncStatus GetSyncStatusCasts(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<TripCastRepository>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusCasts)).Invoke();

        private static TripItemsSyncStatus GetSyncStatusMethods(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<TripMethodRepository>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusMethods)).Invoke();

        private static TripItemsSyncStatus GetSyncStatusTripPaths(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<TripPathRepository>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusTripPaths)).Invoke();

        private static TripItemsSyncStatus GetSyncStatusTimeTracking(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<TripTimeTrackingRepository>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusTimeTracking)).Invoke();

        private static TripItemsSyncStatus GetSyncStatusCatchesAndWaypoints(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<WaypointRepository>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusCatchesAndWaypoints)).Invoke();

        private static TripItemsSyncStatus GetSyncStatusWeather(int tripId) => SafeGetItemSyncStatus(() =>
            Mvx.IoCProvider.Resolve<WeatherConditionsDataService>()
                .ItemsSyncStatusForTrip(tripId), nameof(GetSyncStatusWeather)).Invoke();
    }
}
