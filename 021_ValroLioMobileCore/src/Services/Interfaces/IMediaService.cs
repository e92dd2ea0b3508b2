/*
 * Contract for capturing, picking, resizing, saving and deleting photo or video data, plus camera
 * and storage permission checks. The save methods return a success flag with the resulting path,
 * and the optional path arguments default to null.
 */
using System;
using System.Threading.Tasks;
using ValroLio.Mobile.Core.Enums;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IMediaService
    {
        bool DeleteFile(string fileName, string filePath = null);
        Task<Tuple<string, byte[]>> CaptureMediaAsync(MediaType mediaType);
        Task<bool> EnsureCameraPermissionAsync();
        Task<bool> EnsureStoragePermissionAsync();
        Task<byte[]> PickMediaAsync(MediaType mediaType);
        Task<byte[]> ResizeMediaAsync(MediaType mediaType, byte[] mediaData, string imagePath);
        Task<(bool Success, string FilePath)> SaveFileAsync(string fileName, byte[] mediaData, string filePath = null);
        Task<(bool Success, string FilePath)> SaveMediaFileAsync(string fileName, MediaType mediaType, byte[] mediaData, string sourceFilePath = null);
    }
}
