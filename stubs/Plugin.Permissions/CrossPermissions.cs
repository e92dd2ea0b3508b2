// Stands in for Plugin.Permissions (Plugin.Permissions, Plugin.Permissions.Abstractions): as on a desktop, a requested permission is granted; state is kept per run.
using System.Collections.Concurrent;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Storage, Location }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    internal sealed class PermissionsImplementation : IPermissions
    {
        readonly ConcurrentDictionary<Permission, PermissionStatus> _status = new();

        PermissionStatus Status(Permission permission) => _status.GetValueOrDefault(permission, PermissionStatus.Unknown);

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        // A rationale is due only after a denial.
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(Status(permission) == PermissionStatus.Denied);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            => Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => _status[p] = PermissionStatus.Granted));

        // There is no settings screen to open here.
        public bool OpenAppSettings() => false;
    }
}
