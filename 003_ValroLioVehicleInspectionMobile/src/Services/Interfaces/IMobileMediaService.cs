/*
 * Captures, picks, resizes, saves and deletes photos. The capture, permission and file operations
 * are asynchronous, while the two delete methods answer with a bool at once.
 */
using ValroLio.Mobile.Core.Enums;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// Capture, pick, resize and save photos in the app data folder.
/// </summary>
public interface IMobileMediaService
{
    bool DeleteAllAppMediaFiles();
    bool DeleteFile(string fileName, string filePath = null);
    /// <summary>
    /// The capture result pairs a string with the captured bytes.
    /// </summary>
    Task<Tuple<string, byte[]>> CaptureMediaAsync(MediaType mediaType);
    Task<bool> EnsureCameraPermissionAsync();
    Task<bool> EnsureStoragePermissionAsync();
    Task<byte[]> PickMediaAsync(MediaType mediaType);
    Task<byte[]> ResizeMediaAsync(MediaType mediaType, byte[] mediaData, string imagePath);
    /// <summary>
    /// The save result pairs a success flag with the file path. The second overload also takes the
    /// MediaType.
    /// </summary>
    Task<(bool success, string filePath)> SaveFileAsync(string fileName, byte[] mediaData, string sourceFilePath = null);
    Task<(bool success, string filePath)> SaveFileAsync(string fileName, MediaType mediaType, byte[] mediaData, string sourceFilePath = null);
}
