/*
 * Wraps MAUI media picking and capture, permission prompts and app-data file storage for photos
 * and videos. Capture and pick both pass the chosen FileResult to OpenFileAsync, which reads the
 * whole file into a byte array. Resizing and the fallback save path are handed to the media saver
 * service. SaveFileAsync and DeleteFile work on files directly, defaulting to AppDataDirectory
 * plus the file name when no path is given. Errors are caught and turned into null or false
 * results.
 */
using ValroLio.Mobile.Core.Enums;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace ValroLio.Mobile.Core.Services;

public class MediaService(
    ILogger<MediaService> logger, 
    IMediaPicker mediaPicker,
    IPermissionService permissionService,
    IMediaSaverService mediaSaverService) : IMediaService
{
    /// <summary>
    /// Returns the captured file's full path with its bytes, or null when capture is unsupported,
    /// the picker returns nothing, reading fails or an exception is thrown.
    /// </summary>
    public async Task<Tuple<string, byte[]>?> CaptureMediaAsync(MediaType mediaType)
    {
        logger.LogDebug("MediaService CaptureMediaAsync - capture new media");
        
        try
        {
            if (!mediaPicker.IsCaptureSupported)
            {
                logger.LogInformation("Camera not supported on this device.");
                
                return null;
            }

            // Any MediaType other than Photo or Video leaves media null, so the method falls
            // through to the final null return.
            var media = mediaType switch
            {
                MediaType.Photo => await mediaPicker.CapturePhotoAsync(),
                MediaType.Video => await mediaPicker.CaptureVideoAsync(),
                _ => null
            };

            if (media != null)
            {
                var bytes = await OpenFileAsync(media);

                if (bytes != null)
                {
                    return Tuple.Create(media.FullPath, bytes);
                }
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "An error occurred capturing media");

            return null;
        }

        logger.LogDebug("MediaService CaptureMediaAsync - no image media found for new capture");
        
        return null;
    }

    /// <summary>
    /// True only when the permission service reports Granted; any other status, such as Denied or
    /// Restricted, gives false.
    /// </summary>
    public async Task<bool> EnsureCameraPermissionAsync()
    {
        var result = await permissionService.CheckAndRequestCameraPermission();

        return result == PermissionStatus.Granted;
    }

    public async Task<bool> EnsureStoragePermissionAsync()
    {
        var result = await permissionService.CheckAndRequestStoragePermission();

        return result == PermissionStatus.Granted;
    }

    /// <summary>
    /// Unlike CaptureMediaAsync, this returns only the bytes, and it reports errors by showing an
    /// alert on the main page rather than logging them.
    /// </summary>
    public async Task<byte[]?> PickMediaAsync(MediaType mediaType)
    {
        try
        {
            var fileResult = mediaType switch
            {
                MediaType.Photo => await mediaPicker.PickPhotoAsync(),
                MediaType.Video => await mediaPicker.PickVideoAsync(),
                _ => null
            };
            
            if (fileResult != null)
            {
                return await OpenFileAsync(fileResult);
            }
        }
        catch (Exception ex)
        {
            await Application.Current?.MainPage?.DisplayAlert("Error", $"An error occurred: {ex.Message}", "OK");
        }
        
        return null;
    }

    public async Task<byte[]?> ResizeMediaAsync(MediaType mediaType, byte[] mediaData, string? imagePath)
    {
        try
        {
            // The fixed arguments 1920, 1080 and 70 are passed straight to CompressMedia; any
            // exception becomes a logged null result.
            return await mediaSaverService.CompressMedia(mediaData, 1920, 1080, 70, imagePath);
        }
        catch (Exception e)
        {
            logger.LogError("Unable to resize media file: {Message}", e.Message);

            return null;
        }   
    }

    public bool DeleteFile(string fileName, string? filePath = null)
    {
        try
        {
            // A null or blank path falls back to AppDataDirectory joined with fileName, so
            // fileName "a.jpg" resolves to AppDataDirectory/a.jpg.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = Path.Combine(FileSystem.AppDataDirectory, fileName);
            }
            
            // A missing file returns false, the same result as a failed delete, so callers cannot
            // tell the two apart from the return value alone.
            if (!File.Exists(filePath))
            {
                logger.LogWarning("File '{fileName}' does not exist at {filePath}. Nothing to delete.", fileName, filePath);
                
                return false;
            }
            
            File.Delete(filePath);
            
            logger.LogDebug("Deleted file: '" + fileName + "' at " + filePath);
            
            return true;
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not delete file: '{fileName}'. Error - " + e.Message + " - " + e.StackTrace, fileName);

            return false;
        }

    }

    /// <summary>
    /// Returns the path actually written, which is the resolved default when filePath is blank; on
    /// failure the returned path is empty.
    /// </summary>
    public async Task<(bool Success, string FilePath)> SaveFileAsync(string fileName, byte[]? mediaData, string? filePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = Path.Combine(FileSystem.AppDataDirectory, fileName);
            }
            
            var directory = Path.GetDirectoryName(filePath);
            
            // Creates missing parent folders so the write does not fail for a nested path whose
            // directory does not exist yet.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            
            // An existing file is overwritten; only a warning is logged.
            if (File.Exists(filePath))
            {
                logger.LogWarning("File '{fileName}' already exists at {filePath}. Overwriting.", fileName, filePath);
            }
            
            await File.WriteAllBytesAsync(filePath, mediaData);
            
            logger.LogDebug("Saved media file: '" + fileName + "' at " + filePath);
            
            return (true, filePath);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not save media file: '{fileName}'. Error - " + e.Message + " - " + e.StackTrace, fileName);

            return (false, string.Empty);
        }
    }
    
    public async Task<(bool Success, string FilePath)> SaveMediaFileAsync(string fileName, MediaType mediaType, byte[]? mediaData, string? sourceFilePath = null)
    {
        // A source path that already exists on disk is returned as it is with success, and neither
        // mediaData nor the saver service is used.
        if (!string.IsNullOrWhiteSpace(sourceFilePath) && File.Exists(sourceFilePath))
        {
            //compression has already been done, so just save the original file path

            return (true, sourceFilePath);
        }
        
        // Otherwise the saver service decides where and how the bytes are stored.
        return await mediaSaverService.SaveMediaFile(fileName, mediaType, mediaData);
    }
    
    private async Task<byte[]?> OpenFileAsync(FileResult media)
    {
        logger.LogDebug("MediaService OpenFileAsync - get memory stream for {path}", media.FullPath);
        
        try
        {
            if (media == null)
            {
                logger.LogWarning("No media file provided.");
                
                return null;
            }

            // Read the file stream
            await using var sourceStream = await media.OpenReadAsync();
            // The whole file is buffered in memory before being copied to the array, so memory use
            // grows with file size; both streams are disposed when the method exits.
            using var memoryStream = new MemoryStream();
            
            // Copy to memory stream
            await sourceStream.CopyToAsync(memoryStream);
            
            // Return the file data
            return memoryStream.ToArray();
        }
        catch (Exception e)
        {
            logger.LogError(e, "An error occurred while opening the file.");
            
            return null;
        }
    }    
}
