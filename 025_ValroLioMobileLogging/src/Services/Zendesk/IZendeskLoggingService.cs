using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Logging.Models;

namespace ValroLio.Mobile.Logging.Services.Zendesk;

/// <summary>
///     Interface for communicating with a Zendesk logging service.
/// </summary>
public interface IZendeskLoggingService
{
    /// <summary>
    ///     Creates a ticket with attachments to Zendesk
    /// </summary>
    /// <param name="organisationId">
    ///     the id of the organisation
    /// </param>
    /// <param name="organisationName">
    ///     the name of the organisation
    /// </param>
    /// <param name="driverId">
    ///     the id of the driver
    /// </param>
    /// <param name="driverFirstName">
    ///     the driver's first name
    /// </param>
    /// <param name="driverLastName">
    ///     the driver's last name
    /// </param>
    /// <param name="emailAddress">
    ///     the driver's email address
    /// </param>
    /// <param name="logMessage">
    ///     the message to log
    /// </param>
    /// <param name="attachments">
    ///     a list of attachments to include
    /// </param>
    /// <returns>
    ///     the ticket number
    /// </returns>
    Task<string?> CreateTicketWithAttachmentsAsync(
        string? organisationId,
        string? organisationName,
        string? driverId,
        string? driverFirstName,
        string? driverLastName,
        string? emailAddress,
        string logMessage,
        List<AttachmentModel> attachments);
}
