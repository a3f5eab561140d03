/*
 * Checks a runtime permission through Plugin.Permissions and requests it when not granted, with an
 * async lock so only one check-or-request flow runs at a time. On iOS, a message listener cancels
 * the pending waits if the app is backgrounded or the screen locks. Cancellation during the final
 * check and request returns Unknown. iOS location goes through a registered location-permissions
 * provider when one resolves. Camera requests first make sure storage permission is granted. The
 * platform and the provider are resolved lazily on first use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace PelraRio.Common.Services.Device
{
    public static class PermissionsHelper
    {
        static PermissionsHelper()
        {
            // The platform is resolved from IDeviceSpecific on the first access to Value, not when
            // the class loads.
            _platform = new Lazy<Platform>(() => MvvmCross.Mvx.IoCProvider.Resolve<IDeviceSpecific>().Platform);
            // TryResolve leaves Value null when no provider is registered, which sends iOS
            // location requests down the generic path.
            _locationPermissionsProvider = new Lazy<Providers.ILocationPermissionsProvider>(() =>
            {
                if (MvvmCross.Mvx.IoCProvider.TryResolve(out Providers.ILocationPermissionsProvider service))
                {
                    return service;
                }

                return null;
            });
        }

        private static Lazy<Platform> _platform;
        private static Lazy<Providers.ILocationPermissionsProvider> _locationPermissionsProvider;

        /// <summary>
        /// Callers of CheckOrRequest are serialized, so concurrent requests wait for the one ahead
        /// to finish.
        /// </summary>
        private static readonly AsyncLock _checkOrRequestLock = new AsyncLock();
        public static async Task<PermissionStatus> CheckOrRequest(Permission permission, bool openAppSettingsIfPreviouslyDenied = false)
        {
            // Logged before the lock is taken, so it also appears for calls still waiting on
            // another request.
            Console.WriteLine($"PERM: Checking for {permission}");
            using (await _checkOrRequestLock.LockAsync())
            {
                // Only the iOS listener ever cancels this source; on other platforms the waits
                // below run until the plugin answers.
                var cts = new CancellationTokenSource();
                var appStateListener = new ViewModels.MessageListener<Models.Messages.AppStateTransitionMessage>();

                // On iOS any app UI request gets delayed if the app is backgrounded.
                // We reject that here and return a status that indicates the request was canceled.
                if (_platform.Value == Platform.Ios)
                {
                    appStateListener.Subscribe(message =>
                    {
                        var requestShouldBeCancelled = message.Transition == Models.Messages.AppStateTransitionMessage.AppStateTransition.AppBackgrounded ||
                                                       message.Transition == Models.Messages.AppStateTransitionMessage.AppStateTransition.ScreenLocked;
                        if (requestShouldBeCancelled)
                        {
                            cts.Cancel();
                        }
                    });
                }
                
                // Location is checked and requested through the location permissions provider when one is registered.
                if (_platform.Value == Platform.Ios && permission == Permission.Location)
                {
                    // With a provider, only an Unknown status leads to a request. Denied with the
                    // flag set opens app settings and returns Denied, and any other known status
                    // is returned as is.
                    var locationPermissionsService = _locationPermissionsProvider.Value;
                    if (locationPermissionsService != null)
                    {
                        var currentStatus = locationPermissionsService.GetPermissionStatus();
                        if (currentStatus == PermissionStatus.Denied && openAppSettingsIfPreviouslyDenied)
                        {
                            CrossPermissions.Current.OpenAppSettings();
                            return PermissionStatus.Denied;
                        }
                        if (currentStatus != PermissionStatus.Unknown)
                        {
                            return currentStatus;
                        }

                        // This call is outside the try below, so a cancellation here is not turned
                        // into Unknown.
                        var alwaysRequest = await locationPermissionsService.RequestAlwaysPermission(cts.Token);
                        return alwaysRequest;
                    }
                }

                // To be able to store the captured files, we need to make sure that the user has granted storage permissions.
                if (permission == Permission.Camera)
                {
                    Console.WriteLine("PERM: Checking storage permissions");
                    // The storage check and request are also outside the try, so a cancellation
                    // during them propagates to the caller rather than returning Unknown.
                    var canStoreFiles = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).WaitAsync(cts.Token);
                    Console.WriteLine("PERM: Got storage permissions status");
                    if (canStoreFiles != PermissionStatus.Granted)
                    {
                        Console.WriteLine("PERM: Awaiting storage permissions request");
                        var permissionRequestResult = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage).WaitAsync(cts.Token);
                        Console.WriteLine("PERM: Got storage permissions result");
                        // A non-granted storage status ends the call with that status. If the
                        // result lacks a Storage entry, the out variable's default value is
                        // returned.
                        if (permissionRequestResult.TryGetValue(Permission.Storage, out var status))
                        {
                            if (status != PermissionStatus.Granted)
                            {
                                return status;
                            }
                        }
                        else
                        {
                            return status;
                        }
                    }
                }

                try
                {
                    Console.WriteLine($"PERM: Awaiting {permission} permission status check");
                    var canAccessFeature = await CrossPermissions.Current.CheckPermissionStatusAsync(permission).WaitAsync(cts.Token);
                    Console.WriteLine($"PERM: Got permission status");
                    // Opening app settings for a previously denied permission happens only on iOS;
                    // elsewhere a denied status falls through to a new request.
                    if (canAccessFeature == PermissionStatus.Denied && _platform.Value == Platform.Ios && openAppSettingsIfPreviouslyDenied)
                    {
                        CrossPermissions.Current.OpenAppSettings();
                        return PermissionStatus.Denied;
                    }
                    if (canAccessFeature != PermissionStatus.Granted)
                    {
                        Console.WriteLine($"PERM: Awaiting {permission} permission request");
                        var permissionRequestResult = await CrossPermissions.Current.RequestPermissionsAsync(permission).WaitAsync(cts.Token);
                        // If the request result has no entry for the permission, the earlier
                        // checked status is returned.
                        if (permissionRequestResult.TryGetValue(permission, out var status))
                        {
                            canAccessFeature = status;
                        }
                    }
                    return canAccessFeature;
                }
                catch (OperationCanceledException)
                {
                    // Reached when the iOS listener cancels during the check or request, after the
                    // app backgrounds or the screen locks.
                    return PermissionStatus.Unknown;
                }
                finally
                {
                    // Only iOS subscribed the listener, so only iOS unsubscribes it.
                    if (_platform.Value == Platform.Ios)
                    {
                        appStateListener.Unsubscribe();
                    }
                }
            }
        }
        
        /// <summary>
        /// A plain status check with no request, no lock and no cancellation; only Granted counts
        /// as true.
        /// </summary>
        public static async Task<bool> PermissionIsGranted(Permission permission)
        {
            Console.WriteLine("PERM: PermissionIsGranted awaiting");
            var canAccessFeature = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            Console.WriteLine("PERM: PermissionIsGranted returning");
            var permissionIsGranted = canAccessFeature == PermissionStatus.Granted;
            return permissionIsGranted;
        }
    }
}
