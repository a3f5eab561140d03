/*
 * Location permission access: request the always-allowed level asynchronously, or read the current
 * status synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace PelraRio.Common.Providers
{
    public interface ILocationPermissionsProvider
    {
        Task<PermissionStatus> RequestAlwaysPermission(CancellationToken cancelToken = default);
        PermissionStatus GetPermissionStatus();
    }
}
