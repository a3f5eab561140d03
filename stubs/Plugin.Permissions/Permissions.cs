// Stand-in for Plugin.Permissions (+ Plugin.Permissions.Abstractions): the stand-in device has granted
// every permission the app asks for; the host may set another status per permission in Statuses, and a
// check or request then answers with it. Opening the app settings is recorded in AppSettingsOpened.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Location,
        LocationAlways,
        Photos,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public class StandInPermissions : IPermissions
    {
        public ConcurrentDictionary<Permission, PermissionStatus> Statuses { get; } = new ConcurrentDictionary<Permission, PermissionStatus>();

        public int AppSettingsOpened { get; private set; }

        private PermissionStatus StatusOf(Permission permission) =>
            Statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(StatusOf(permission));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var answers = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                answers[permission] = StatusOf(permission);
            return Task.FromResult(answers);
        }

        public bool OpenAppSettings()
        {
            AppSettingsOpened++;
            return true;
        }
    }

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new StandInPermissions();
    }
}
