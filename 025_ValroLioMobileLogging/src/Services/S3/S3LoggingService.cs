/*
 * Uploads a local log file to an S3 bucket using temporary credentials fetched through the logging
 * API client, and uploads the database file alongside it when database options are registered. A
 * caller gets credentials from GetTempCredentials and passes them to UploadLogFiles.
 * UploadLogFiles builds one AmazonS3Client, hands it first to UploadDbToS3 and then puts the log
 * file itself. Both object keys sit under the configured application name, or the platform app
 * name when that is null. Failures are logged and returned as null or empty results rather than
 * thrown.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Maui.ApplicationModel;
using ValroLio.Core.Configuration;
using ValroLio.Logging.Api.Client;
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data;

namespace ValroLio.Mobile.Logging.Services.S3;

/// <inheritdoc cref="IS3LoggingService" />
public class S3LoggingService : LoggingServiceBase, IS3LoggingService
{
    private readonly ILoggingMobileClient _client;
    private readonly AppOptions _appOptions;
    private readonly ILogger<S3LoggingService> _logger;

    /// <summary>
    ///     Creates a new instance of the <see cref="S3LoggingService" /> class.
    /// </summary>
    /// <param name="client">
    ///     An instance of the <see cref="ILoggingMobileClient" />.
    /// </param>
    /// <param name="appOptions">
    ///     The <see cref="AppOptions" />.
    /// </param>
    /// <param name="logger">
    ///     An <see cref="ILogger" />.
    /// </param>
    public S3LoggingService(ILoggingMobileClient client, 
        IOptions<AppOptions> appOptions, 
        ILogger<S3LoggingService> logger)
        : base(logger)
    {
        _client = client;
        _appOptions = appOptions.Value;
        _logger = logger;
    }

    /// <see cref="IS3LoggingService.GetTempCredentials"/>
    public Task<TempCredentialsDto?> GetTempCredentials()
    {
        try
        {
            return _client.SecurityToken.GetTempCredentialsAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError("Error getting temporary credentials from AWS - {message} - {stackTrace}", ex.Message, ex.StackTrace);
            return Task.FromResult<TempCredentialsDto?>(null);
        }
    }

    /// <see cref="IS3LoggingService.UploadLogFiles"/>
    public async Task<string?> UploadLogFiles(TempCredentialsDto? credentials, string filePath)
    {
        try
        {
            // DatabaseOptions comes from the service locator rather than the constructor; when
            // none is registered the database upload is skipped and only the log file is sent.
            var databaseOptions = ServiceLocator.Get<DatabaseOptions>();
            using var client = new AmazonS3Client(
                credentials.AccessKeyId,
                credentials.SecretAccessKey,
                credentials.SessionToken,
                RegionEndpoint.GetBySystemName(credentials.S3Region));
            
            var fileName = Path.GetFileName(filePath);
            
            if (databaseOptions != null)
            {
                // The database goes up before the log file, on the same client; its own errors are
                // caught inside UploadDbToS3, so a failed database upload does not stop the log
                // upload.
                await UploadDbToS3(credentials, databaseOptions, client, fileName);
            }
            
            // With ApplicationName "Fleet" and filePath ending in "log1.txt", the key is
            // "Fleet/log1.txt".
            var request = new PutObjectRequest
            {
                BucketName = credentials.S3BucketName,
                Key = $"{_appOptions.ApplicationName ?? AppInfo.Current.Name}/{fileName}",
                FilePath = filePath
            };
            
            var response = await client.PutObjectAsync(request);

            // The local file is deleted once PutObjectAsync returns, whatever the status code; if
            // the put throws, control jumps to the catch and the file stays on disk.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            
            if (response.HttpStatusCode == System.Net.HttpStatusCode.OK)
            {
                _logger.LogInformation("Log files uploaded to S3 - {key}", request.Key);
                return request.Key;
            }
            // A non-OK status yields an empty string, as does any exception below, so every
            // failure path in this method gives the caller an empty key.
            return string.Empty;
        }
        catch (Exception ex)
        {
            _logger.LogError("Error uploading logfiles to S3 - {message} - {stackTrace}", ex.Message,
                ex.StackTrace);
            return string.Empty;
        }
    }

    private async Task UploadDbToS3(TempCredentialsDto credentials, 
        DatabaseOptions databaseOptions, 
        AmazonS3Client client,
        string fileName)
    {
        try
        {
            var dbPath = databaseOptions.DatabasePath;

            if (string.IsNullOrEmpty(dbPath) || !Path.Exists(dbPath))
            {
                return;
            }
            
            // The key reuses the log file's base name with a "_db" suffix and the database's
            // extension: log file "log1.txt" and database "app.db3" give "Fleet/log1_db.db3".
            var request = new PutObjectRequest
            {
                BucketName = credentials.S3BucketName,
                Key = $"{_appOptions.ApplicationName ?? AppInfo.Current.Name}/{Path.GetFileNameWithoutExtension(fileName)}_db{Path.GetExtension(dbPath)}",
                FilePath = dbPath
            };
            
            var response = await client.PutObjectAsync(request);

            if (response.HttpStatusCode != System.Net.HttpStatusCode.OK)
            {
                _logger.LogError("Could not upload database to S3, return status {statusCode}", response.HttpStatusCode);
                return;
            }

            _logger.LogInformation("Database uploaded to S3 - {key}", request.Key);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Could not upload database to S3");
        }
    }
}
