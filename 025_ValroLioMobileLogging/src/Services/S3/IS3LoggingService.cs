using ValroLio.Logging.Api.Shared.Dto;

namespace ValroLio.Mobile.Logging.Services.S3;

/// <summary>
/// Interface for communicating with a S3 logging service.
/// </summary>
public interface IS3LoggingService : ILoggingServiceBase
{
    /// <summary>
    /// Get temporary credentials for an S3 bucket.
    /// </summary>
    /// <returns>
    ///     the temporary credentials
    /// </returns>
    Task<TempCredentialsDto?> GetTempCredentials();
    
    /// <summary>
    /// Upload log files for a client
    /// </summary>
    /// <param name="credentials">
    ///     temporary credentials for the S3 bucket.
    /// </param>
    /// <param name="filePath">
    ///     the local file path to the logs.
    /// </param>
    /// <returns>
    ///     the S3 file upload key
    /// </returns>
    Task<string?> UploadLogFiles(TempCredentialsDto? credentials, string filePath);
}
