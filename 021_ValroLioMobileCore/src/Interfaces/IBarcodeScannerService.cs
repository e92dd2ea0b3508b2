/*
 * Scans a barcode, returning a completion flag with the text, and opens the related settings
 * screen.
 */
using System.Threading.Tasks;
using ValroLio.Mobile.Core;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IBarcodeScannerService
    {
        Task<(bool completed, string result)> ScanAsync();
        void OpenServicesSettings();
    }
}
