/*
 * Creates Zendesk support tickets through the logging API client, first uploading files to get
 * attachment tokens and then sending one ticket that lists those tokens.
 * CreateTicketWithAttachmentsAsync builds the description from the message, driver and
 * organisation details, device information and app version. It calls AttachLogFileAsync to zip and
 * upload the base class's log files, uploads the caller's files concurrently, and finally creates
 * the ticket. Upload failures are logged and yield no token, so the ticket is still created with
 * whatever attachments succeeded.
 */
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Logging.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using System.Collections.Generic;
using ValroLio.Logging.Api.Client;
using ValroLio.Core.Configuration;

namespace ValroLio.Mobile.Logging.Services.Zendesk;

/// <inheritdoc cref="IZendeskLoggingService" />
public class ZendeskLoggingService : LoggingServiceBase, IZendeskLoggingService
{
    private readonly ILoggingMobileClient _client;
    private readonly IVersionTracking _versionTracking;
    private readonly AppOptions _appOptions;
    private readonly ILogger<ZendeskLoggingService> _logger;
    
    /// <summary>
    ///     Creates a new instance of the <see cref="ZendeskLoggingService" /> class.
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
    public ZendeskLoggingService(ILoggingMobileClient client, 
        IVersionTracking versionTracking, 
        AppOptions appOptions,
        ILogger<ZendeskLoggingService> logger)
        : base(logger)
    {
        _client = client;
        _versionTracking = versionTracking;
        _appOptions = appOptions;
        _logger = logger;
    }

    /// <summary>
    ///     Zips the log files, uploads the archive and adds its attachment token to the ticket.
    /// </summary>
    /// <param name="request">
    ///     The <see cref="TicketCreateDto" /> to attach the log files to.
    /// </param>
    public async Task AttachLogFileAsync(TicketCreateDto request)
    {
        // The request is changed in place: a token is appended to its AttachmentTokens list, which
        // must already be non-null; CreateTicketWithAttachmentsAsync ensures this by starting it
        // as an empty collection.
        var files = GetLogFiles();
        
        if (files.Length == 0) return;
        
        var zipFile = CreateZipArchive(files, "Logs.zip");

        if (string.IsNullOrWhiteSpace(zipFile)) return;
        
        var fileData = File.ReadAllBytes(zipFile);
        var token = await UploadZendeskAttachmentAsync("Logs-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".zip",
            fileData);
            
        // A failed upload gives a null token from UploadZendeskAttachmentAsync, so the ticket goes
        // ahead without the log archive.
        if (!string.IsNullOrWhiteSpace(token))
        {
            request.AttachmentTokens.Add(token);
        }
    }
    
    /// <see cref="IZendeskLoggingService.CreateTicketAsync"/>
    public Task<string?> CreateTicketAsync(TicketCreateDto ticket)
    {
        return _client.Zendesk.CreateTicketAsync(ticket);
    }

    /// <see cref="IZendeskLoggingService.CreateTicketWithAttachmentsAsync"/>
    public async Task<string?> CreateTicketWithAttachmentsAsync(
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
        var platformText = $"\nPlatform: {DeviceInfo.Current.Platform} ";
        var osVersionText = $"\nOs Version: {DeviceInfo.Current.VersionString}";
        // Resolved once and reused in both the description and the subject, falling back to the
        // platform app name when ApplicationName is null.
        var appName = _appOptions.ApplicationName ?? AppInfo.Current.Name;
        var appNameText = $"\nApp Name: {appName}";
        var appVersionText =
            $"\nApp Version: {_versionTracking.CurrentVersion} ({_versionTracking.CurrentBuild})";
        var modelText = $"\nModel: {DeviceInfo.Model}";
        var manufacturerText = $"\nManufacturer: {DeviceInfo.Manufacturer.ToSentenceCase()}";
        
        // Fields follow the message in this order, each on its own line: organisation ID and name,
        // driver ID and name, platform, OS version, manufacturer, model, app name and app version.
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

        // ExternalId carries the driver ID, and the token list starts empty so AttachLogFileAsync
        // and the loop below can add to it.
        var ticketCreateDto = new TicketCreateDto()
        {
            Subject = $"{appName} driver support submission",
            RequesterEmail = emailAddress!,
            RequesterName = $"{driverFirstName} {driverLastName}",
            Description = submission,
            CreatedAt = DateTime.UtcNow,
            ExternalId = driverId!,
            AttachmentTokens = []
        };
        
        await AttachLogFileAsync(ticketCreateDto);
        
        // Task.WhenAll returns tokens in the same order as the attachments, so the log archive's
        // token comes first and the caller's files follow in list order; entries for failed
        // uploads are skipped below.
        var tokens = await Task.WhenAll(attachments.Select(attachment =>
            UploadZendeskAttachmentAsync(attachment.FileName, attachment.Data)));

        foreach (var token in tokens)
        {
            if (!string.IsNullOrWhiteSpace(token))
            {
                ticketCreateDto.AttachmentTokens.Add(token);
            }
        }

        // An exception from ticket creation itself is not caught here and reaches the caller.
        return await _client.Zendesk.CreateTicketAsync(ticketCreateDto);
    }

    private async Task<string?> UploadZendeskAttachmentAsync(string filename, byte[] fileData)
    {
        try
        {
            var response = await _client.Zendesk.UploadAttachmentAsync(filename, fileData);
            // A null response gives a null token, which callers treat the same as a failed upload.
            return response?.Token;
        }
        catch (Exception ex)
        {
            // The file name and byte count are logged so a failed upload can be matched to its
            // attachment; returning null lets the other uploads and the ticket continue.
            _logger.LogError("Error uploading attachment to Zendesk - {fileName} - {fileSize} - {message} - {stackTrace}", filename, fileData.Length, ex.Message, ex.StackTrace);
            return null;
        }
    }
}
