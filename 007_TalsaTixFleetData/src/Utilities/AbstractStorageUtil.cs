using System.Threading.Tasks;

namespace TalsaTix.Fleet.Utilities.Platform.UserInteraction
{
    /// <summary>
    /// Device storage the platform provides.
    /// </summary>
    public abstract class AbstractStorageUtil
    {
        /// <summary>
        /// Downloads url into folder (empty: the default download folder) as fileName; the saved path, or null when nothing was saved.
        /// </summary>
        public abstract Task<string> DownloadFile(string url, string folder, string fileName);

        /// <summary>
        /// The path of a preview image made from the video at url, or null.
        /// </summary>
        public abstract Task<string> CreateVideoPreview(string url);
    }
}
