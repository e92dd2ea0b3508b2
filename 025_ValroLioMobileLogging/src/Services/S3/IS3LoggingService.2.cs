/*
 * Contract for shipping logs to S3: list and zip the log files, fetch temporary credentials, then
 * pass them to UploadLogFiles.
 */
using ValroLio.Logging.Api.Shared.Dto;

namespace ValroLio.Mobile.Logging.Services.S3;

public interface IS3LoggingService
{
    string[] GetLogFiles();
    string CreateZipArchive(string[] allFiles, string archiveFilename);
    Task<TempCredentialsDto> GetTempCredentials();
    Task<string> UploadLogFiles(TempCredentialsDto credentials, string filePath);
}
