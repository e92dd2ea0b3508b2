/*
 * Wraps a platform media service for the inspection app. Capture, pick, resize, save and delete
 * calls go straight to IMediaService, and the class adds a bulk cleanup of media files in the app
 * data directory. The constructor subscribes to two permission-service events and reacts only when
 * they concern the camera permission: it shows a translated rationale alert, or asks whether to
 * open the device settings and navigates there only after the user confirms.
 */
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.Mobile.Core.Enums;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;

using StringExtensions = ValroLio.VehicleInspection.Mobile.Extensions.StringExtensions;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Devices;
using ValroLio.Mobile.Controls.Popups.Models;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class MobileMediaService : IMobileMediaService
{

    private readonly IPermissionService _permissionService;
    private readonly IPopupService _popupService;
    private readonly INavigationService _navigationService;
    private readonly IMediaService _mediaService;
    private readonly IFileSystem _fileSystemService;


    public MobileMediaService(
        IPermissionService permissionService,
        IPopupService popupService,
        INavigationService navigationService,
        IMediaService mediaService,
        IFileSystem fileSystemService)
    {

        _permissionService = permissionService;
        _mediaService = mediaService;
        _popupService = popupService;
        _navigationService = navigationService;

        _fileSystemService = fileSystemService;

        // Both handlers check the permission type first, so rationale or settings requests for any
        // permission other than the camera are ignored here.
        _permissionService.ShowRationaleInfo += (sender, permissionType) =>
        {
            if (permissionType == typeof(Microsoft.Maui.ApplicationModel.Permissions.Camera))
                PermissionService_ShowRationaleInfo(sender, permissionType);
        };

        _permissionService.PromptUserToEnableSettings += (sender, permissionType) =>
        {
            if (permissionType == typeof(Microsoft.Maui.ApplicationModel.Permissions.Camera))
                PermissionService_PromptUserToEnableSettings(sender, permissionType);
        };
    }

    /// <summary>
    /// Deletes every .png, .jpg, .jpeg and .mp4 file directly inside the app data directory,
    /// without searching subfolders. It returns true only when each deletion succeeded, and with no
    /// matching files the loop never runs so the result stays true.
    /// </summary>
    public bool DeleteAllAppMediaFiles()
    {
        var fileExtensions = new[] { "*.png", "*.jpg", "*.jpeg", "*.mp4" };
        // The query is lazy, so the directory is read only when the foreach below starts
        // enumerating, with one GetFiles call per pattern.
        IEnumerable<string> files =
            from ext in fileExtensions
            from f in Directory.GetFiles(_fileSystemService.AppDataDirectory, ext)
            select f;

        var result = true;
        // A failed delete does not stop the loop: the remaining files are still attempted and only
        // the overall result flips to false.
        foreach (var file in files)
        {
            // The full path returned by GetFiles is passed as the file name, with no separate path
            // argument.
            var success = DeleteFile(file);
            if (!success)
            {
                result = false;
            }
        }

        return result;
    }

    public bool DeleteFile(string fileName, string filePath = null)
    {
        return _mediaService.DeleteFile(fileName, filePath);
    }

    public async Task<Tuple<string, byte[]>> CaptureMediaAsync(MediaType mediaType)
    {
        return await _mediaService.CaptureMediaAsync(mediaType);
    }

    public async Task<bool> EnsureCameraPermissionAsync()
    {
        return await _mediaService.EnsureCameraPermissionAsync();
    }

    public async Task<bool> EnsureStoragePermissionAsync()
    {
        return await _mediaService.EnsureStoragePermissionAsync();
    }

    public async Task<byte[]> PickMediaAsync(MediaType mediaType)
    {
        return await _mediaService.PickMediaAsync(mediaType);
    }

    public async Task<byte[]> ResizeMediaAsync(MediaType mediaType, byte[] mediaData, string imagePath)
    {
        return await _mediaService.ResizeMediaAsync(mediaType, mediaData, imagePath);
    }

    public async Task<(bool success, string filePath)> SaveFileAsync(string fileName, byte[] mediaData, string sourceFilePath = null)
    {
        return await _mediaService.SaveFileAsync(fileName, mediaData, sourceFilePath);
    }

    /// <summary>
    /// Unlike the overload above, this one carries the media type and goes to SaveMediaFileAsync
    /// instead of SaveFileAsync.
    /// </summary>
    public async Task<(bool success, string filePath)> SaveFileAsync(string fileName, MediaType mediaType, byte[] mediaData, string sourceFilePath = null)
    {
        return await _mediaService.SaveMediaFileAsync(fileName, mediaType, mediaData, sourceFilePath);
    }

    /// <summary>
    /// Declared async void so the event lambda can run it without awaiting. The settings screen
    /// opens only when the confirmation returns Yes; any other choice does nothing further.
    /// </summary>
    private async void PermissionService_PromptUserToEnableSettings(object sender, Type permissionType)
    {
        var userChoice = await _popupService.Confirmation(StringExtensions.Translate("Please enable access to the camera and photo library in app settings."),
                                                             StringExtensions.Translate("Permissions required"),
                                                             StringExtensions.Translate("Yes"),
                                                             StringExtensions.Translate("No"),
                                                             true);
        if (userChoice == ConfirmationResult.Yes)
            _navigationService.ShowSettings();
    }

    private void PermissionService_ShowRationaleInfo(object sender, Type permissionType)
    {
        // Android gets wording about camera and media access, and every other platform gets
        // wording about the photo library. The alert is not awaited, so this method returns while
        // it is still on screen.
        string message = (DeviceInfo.Platform == DevicePlatform.Android) ? StringExtensions.Translate("This app needs access to the camera and media to capture and save photos or videos.")
                                                                          : StringExtensions.Translate("This app needs access to the camera and photo library to capture and save photos or videos.");
        _popupService.Alert(message,
                                              StringExtensions.Translate("Permissions required"), string.Empty, StringExtensions.Translate("Close"), true);
    }
}
