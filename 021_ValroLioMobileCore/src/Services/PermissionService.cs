/*
 * Checks and requests MAUI runtime permissions, counts denials for each permission type, and
 * raises events so the UI can explain the request or send the user to settings. All three public
 * request methods go through one generic routine. It returns early when the permission is already
 * granted, and otherwise requests it on the main thread and logs the outcome. On Denied it also
 * updates the count and picks an event.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Devices;
using ValroLio.Mobile.Core.Platforms.Android.Permissions;
using ValroLio.Mobile.Core.Services.Interfaces;

namespace ValroLio.Mobile.Core.Services;

public class PermissionService : IPermissionService
{
    private readonly ILogger<PermissionService> _logger;
    /// <summary>
    /// Keyed by permission type; counts last for the life of the service and are never reset here.
    /// </summary>
    private readonly Dictionary<Type, int> _denialCount = new();

    public PermissionService(ILogger<PermissionService> logger)
    {
        _logger = logger;
    }

    public event EventHandler<Type>? PromptUserToEnableSettings;
    public event EventHandler<Type>? ShowRationaleInfo;

    public Task<PermissionStatus> CheckAndRequestCameraPermission()
    {
        return CheckAndRequestPermission<Camera>();
    }

    public Task<PermissionStatus> CheckAndRequestLocationPermission()
    {
        return CheckAndRequestPermission<LocationWhenInUse>();
    }

    public Task<PermissionStatus> CheckAndRequestStoragePermission()
    {
        // API level 33 is Android 13, where read-media permissions replace write-storage access.
        if (OperatingSystem.IsAndroidVersionAtLeast(33))
        {
            return CheckAndRequestPermission<ReadMediaPermission>();
        }
        return CheckAndRequestPermission<StorageWrite>();
    }

    public int GetDenialCount<TPermission>()
    {
        _denialCount.TryGetValue(typeof(TPermission), out var denialCount);
        return denialCount;
    }

    private async Task<PermissionStatus> CheckAndRequestPermission<TPermission>()
        where TPermission : BasePermission, new()
    {
        var status = await Permissions.CheckStatusAsync<TPermission>();
        if (status == PermissionStatus.Granted) { return status; }

        // RequestAsync must run on the UI thread, so the call is marshalled there.
        status = await MainThread.InvokeOnMainThreadAsync(Permissions.RequestAsync<TPermission>);
        _logger.LogInformation("{PermissionType}: Status '{Status}'", typeof(TPermission), status);
        if (status == PermissionStatus.Denied) { HandlePermissionDenialEvents<TPermission>(); }
        return status;
    }

    private void HandlePermissionDenialEvents<TPermission>()
    {
        _denialCount.TryGetValue(typeof(TPermission), out var denialCount);
        denialCount++;
        _denialCount[typeof(TPermission)] = denialCount;
        // Both branches give the same result for integers, because > 1 and >= 2 match. The first
        // denial raises ShowRationaleInfo, and every later one raises PromptUserToEnableSettings.
        var allowRequest = DeviceInfo.Platform == DevicePlatform.iOS ? denialCount > 1 : denialCount >= 2;
        var evt = allowRequest ? PromptUserToEnableSettings : ShowRationaleInfo;
        // With no subscriber, the denial is still counted.
        if (evt == null) return;
        evt.Invoke(this, typeof(TPermission));
    }
}
