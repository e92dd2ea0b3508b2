/*
 * Contract for saving media bytes under a file name, reporting a success flag and message, and for
 * compressing image data to size and quality limits.
 */
using System.Threading.Tasks;
using ValroLio.Mobile.Core.Enums;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IMediaSaverService
    {
        Task<(bool isSaved, string message)> SaveMediaFile(string fileName, MediaType mediaType, byte[] mediaData);
        Task<byte[]> CompressMedia(byte[] imageData, int maxWidth, int maxHeight, int quality, string imagePath);
    }
}
