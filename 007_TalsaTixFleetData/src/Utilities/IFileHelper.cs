using Akavache;

namespace TalsaTix.Fleet.Utilities.Platform.Files
{
    /// <summary>
    /// Platform file access; supplies the file-backed cache that replaces BlobCache.LocalMachine.
    /// </summary>
    public interface IFileHelper
    {
        IBlobCache FetchBlobCache();
    }
}
