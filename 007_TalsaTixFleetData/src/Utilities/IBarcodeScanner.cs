using System.Threading.Tasks;

namespace TalsaTix.Fleet.Utilities.Platform.Scanner
{
    /// <summary>
    /// Scans with the camera until a code is read or timeoutSeconds pass; the code, or null/empty when none was read.
    /// </summary>
    public interface IBarcodeScanner
    {
        Task<string> ScanContinuouslyAsync(int timeoutSeconds);
    }
}
