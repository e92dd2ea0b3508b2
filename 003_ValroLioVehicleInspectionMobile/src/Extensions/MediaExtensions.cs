using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;
using Microsoft.Extensions.Logging;

namespace ValroLio.VehicleInspection.Mobile.Extensions;

/// <summary>
/// Reads stored inspection media files into memory by file name.
/// </summary>
internal static class MediaExtensions
{
    public static byte[]? GetImageByteArray(this MediaData data)
    {
        return GetImageByteArray(data.FileName);
    }

    public static byte[]? GetImageByteArray(this MediaBaseModel data)
    {
        return GetImageByteArray(data.FileName);
    }

    /// <summary>
    /// Files live at the top of AppDataDirectory, where the media service saves them; a missing or
    /// unreadable file is logged and yields null, so callers must handle null.
    /// </summary>
    private static byte[]? GetImageByteArray(string fileName)
    {
        var logger = ServiceLocator.Get<ILogger<IMediaService>>();
        var localPath = Path.Combine(FileSystem.AppDataDirectory, fileName);

        try
        {
            using var fileStream = new FileStream(localPath, FileMode.Open);
            using var memoryStream = new MemoryStream();
            fileStream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
        catch (Exception e)
        {
            logger.LogError(e, "{ex}", e.Message);
            return null;
        }
    }
}
