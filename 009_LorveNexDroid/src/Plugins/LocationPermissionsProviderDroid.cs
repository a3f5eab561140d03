/*
 * Asks for and reports the always-on location permission through the cross-platform permissions
 * plugin.
 */
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PelraRio.Common.Providers;

namespace LorveNex.Droid.Plugins
{
    public class LocationPermissionsProviderDroid : ILocationPermissionsProvider
    {
        public async Task<PermissionStatus> RequestAlwaysPermission(CancellationToken cancelToken = default)
        {
            var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.LocationAlways);
            // If the result has no entry for the permission, Unknown is returned.
            return results.TryGetValue(Permission.LocationAlways, out var status) ? status : PermissionStatus.Unknown;
        }

        /// <summary>
        /// Waits synchronously for the asynchronous check.
        /// </summary>
        public PermissionStatus GetPermissionStatus()
            => CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationAlways).GetAwaiter().GetResult();
    }
}
