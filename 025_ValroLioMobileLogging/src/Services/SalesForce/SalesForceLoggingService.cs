/*
 * Opens SalesForce support cases through the logging API client and attaches a zipped set of log
 * files plus caller-supplied files. CreateCaseWithAttachmentsAsync builds the case description
 * from the message, driver and organisation details, device information and app version, then
 * creates the case through CreateCaseAsync. Only when a case ID comes back does it attach the
 * zipped logs and then upload the other attachments concurrently. Log collection and zipping come
 * from the base class methods GetLogFiles and CreateZipArchive. Errors from case creation and both
 * attachment steps are logged and rethrown, so the case may exist even when the caller receives an
 * exception.
 */
using System.Collections.Concurrent;
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Logging.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using ValroLio.Core.Configuration;
using ValroLio.Logging.Api.Client;

namespace ValroLio.Mobile.Logging.Services.SalesForce;

/// <inheritdoc cref="ISalesForceLoggingService" />
public class SalesForceLoggingService : LoggingServiceBase, ISalesForceLoggingService
{
    private readonly ILoggingMobileClient _client;
    private readonly IVersionTracking _versionTracking;
    private readonly AppOptions _appOptions;
    private readonly ILogger<SalesForceLoggingService> _logger;
    
    /// <summary>
    ///     Creates a new instance of the <see cref="SalesForceLoggingService" /> class.
    /// </summary>
    /// <param name="client">
    ///     An instance of the <see cref="ILoggingMobileClient" />.
    /// </param>
    /// <param name="versionTracking">
    ///     An instance of the <see cref="IVersionTracking" />.
    /// </param>
    /// <param name="appOptions">
    ///     The <see cref="AppOptions" />.
    /// </param>
    /// <param name="logger">
    ///     An <see cref="ILogger" />.
    /// </param>
    public SalesForceLoggingService(ILoggingMobileClient client, 
        IVersionTracking versionTracking, 
        AppOptions appOptions,
        ILogger<SalesForceLoggingService> logger)
        : base(logger)
    {
        _client = client;
        _versionTracking = versionTracking;
        _appOptions = appOptions;
        _logger = logger;
    }
    
    /// <see cref="ISalesForceLoggingService.CreateCaseAsync"/>
    public async Task<string?> CreateCaseAsync(CaseDto caseDto)
    {
        if (caseDto is null)
        {
            _logger.LogWarning("CreateCaseAsync was called with a null caseDto.");
            throw new ArgumentNullException(nameof(caseDto));
        }

        try
        {
            return await _client.SalesForce.CreateCaseAsync(caseDto);
        }
        catch (Exception ex)
        {
            // The client error is logged and rethrown unchanged, so CreateCaseWithAttachmentsAsync
            // stops here and no attachments are attempted.
            _logger.LogError("Error creating case on SalesForce - {message} - {stackTrace}", ex.Message, ex.StackTrace);
            throw;
        }
    }

    /// <see cref="ISalesForceLoggingService.UploadAttachmentAsync"/>
    public Task<string?> UploadAttachmentAsync(CaseAttachmentDto attachmentDto)
    {
        return _client.SalesForce.UploadAttachmentAsync(attachmentDto);
    }

    /// <see cref="ISalesForceLoggingService.CreateCaseWithAttachmentsAsync"/>
    public async Task<string?> CreateCaseWithAttachmentsAsync(
        string? organisationId,
        string? organisationName,
        string? driverId,
        string? driverFirstName,
        string? driverLastName,
        string? emailAddress,
        string logMessage,
        List<AttachmentModel> attachments)
    {
        var organisationIdText = $"\nOrganisation Id: {organisationId!}";
        var organisationNameText = $"\nOrganisation Name: {organisationName}";
        var driverIdText = $"\nDriver Id: {driverId!}";
        var driverNameText = $"\nDriver Name: {driverFirstName} {driverLastName}";
        var appNameText =
            $"\nApp Name: {_appOptions.ApplicationName ?? AppInfo.Current.Name}";
        var appVersionText =
            $"\nApp Version: {_versionTracking.CurrentVersion} ({_versionTracking.CurrentBuild})";
        var platformText = $"\nPlatform: {DeviceInfo.Current.Platform} ";
        var osVersionText = $"\nOs Version: {DeviceInfo.Current.VersionString}";
        var modelText = $"\nModel: {DeviceInfo.Model}";
        var manufacturerText = $"\nManufacturer: {DeviceInfo.Manufacturer.ToSentenceCase()}";
        
        // Fields are appended in a fixed order that differs from how they are declared: message,
        // organisation, driver, platform, OS version, manufacturer, model, app name, app version.
        // A message "App froze" with organisation ID "42" starts "App froze\nOrganisation Id:
        // 42\nOrganisation Name: ...", and each later field follows on its own line.
        var submission = logMessage
                         + organisationIdText
                         + organisationNameText
                         + driverIdText
                         + driverNameText
                         + platformText
                         + osVersionText
                         + manufacturerText
                         + modelText
                         + appNameText
                         + appVersionText;

        var caseDto = new CaseDto
        {
            Subject = $"{_appOptions.ApplicationName ?? AppInfo.Current.Name} driver support submission",
            Description = submission,
            SuppliedEmail = emailAddress!,
            SuppliedName = $"{driverFirstName} {driverLastName}"
        };

        var caseId = await CreateCaseAsync(caseDto);

        // A null or empty case ID skips both attachment steps and is returned as is, so callers
        // must check the result themselves.
        if (!string.IsNullOrEmpty(caseId))
        {
            try
            {
                // The log archive is attached before the other files; if it fails, the exception
                // is rethrown and the caller-supplied attachments are never uploaded.
                await AttachLogFileAsync(caseId);
            }
            catch (Exception ex)
            {
                _logger.LogError("Error uploading logfile to SalesForce - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                throw;
            }
            
            try
            {
                await UploadAttachmentsAsync(caseId, attachments);
            }
            catch (AggregateException aggregateException)
            {
                // UploadAttachmentsAsync wraps every failed upload in one AggregateException; each
                // inner error is logged separately before the aggregate is rethrown.
                foreach (var ex in aggregateException.Flatten().InnerExceptions)
                {
                    _logger.LogError("Error uploading attachments to SalesForce - {message} - {stackTrace}", ex.Message, ex.StackTrace);
                }
                throw;
            }
        }
        
        return caseId;
    }

    private async Task UploadAttachmentsAsync(string caseId, List<AttachmentModel> attachments)
    {
        var exceptions = new ConcurrentQueue<Exception>();

        // All uploads start at once and each catches its own error, so upload errors do not fault
        // the Task.WhenAll task and every upload finishes before any failure is reported. The
        // queue is concurrent because the catch blocks may run on different threads.
        await Task.WhenAll(attachments.Select(async attachment =>
        {
            try
            {
                var caseAttachmentDto = new CaseAttachmentDto(attachment.FileName, caseId, attachment.Data);
                await UploadAttachmentAsync(caseAttachmentDto);
            }
            catch (Exception ex)
            {
                exceptions.Enqueue(ex);
            }
        }));

        // With three attachments of which two fail, the AggregateException holds those two
        // exceptions; an empty list means no uploads and no exception.
        if (!exceptions.IsEmpty)
        {
            throw new AggregateException(exceptions);
        }
    }

    private async Task AttachLogFileAsync(string caseId)
    {
        if (string.IsNullOrEmpty(caseId)) return;
        
        var files = GetLogFiles();
        
        // No log files, or a blank archive path from CreateZipArchive, ends the method without
        // uploading anything.
        if (files.Length == 0) return;
        
        var zipFile = CreateZipArchive(files, "Logs.zip");

        if (string.IsNullOrWhiteSpace(zipFile)) return;
        
        var fileData = File.ReadAllBytes(zipFile);
        
        // The attachment name comes from the current UTC time, so a case created at 14:05:09 gets
        // a name ending in 140509.zip rather than the local archive name.
        var caseAttachmentDto = new CaseAttachmentDto(
            $"Logs-{DateTime.UtcNow:yyyyMMddHHmmss}.zip", 
            caseId, 
            fileData);
            
        await UploadAttachmentAsync(caseAttachmentDto);

        // The local archive is removed only after the upload returns; if the upload throws, this
        // line is not reached and the zip stays on disk.
        if (File.Exists(zipFile))
        {
            File.Delete(zipFile);
        }
    }
}
