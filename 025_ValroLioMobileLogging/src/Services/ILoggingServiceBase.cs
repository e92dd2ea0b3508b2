/*
 * Contract for listing log files and packing them into a named zip archive.
 */
namespace ValroLio.Mobile.Logging.Services;

public interface ILoggingServiceBase
{
    string[] GetLogFiles();
    string CreateZipArchive(string[] allFiles, string archiveFilename);
}
