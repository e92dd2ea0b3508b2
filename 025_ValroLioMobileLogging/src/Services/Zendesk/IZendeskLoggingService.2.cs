/*
 * Contract for raising Zendesk tickets, either from a prepared TicketCreateDto or from
 * organisation, driver and contact details with a log message and attachments.
 */
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Logging.Models;

namespace ValroLio.Mobile.Logging.Services.Zendesk
{
    public interface IZendeskLoggingService
    {
        Task<string> CreateTicketAsync(TicketCreateDto ticket);

        Task<string> CreateTicketWithAttachmentsAsync(string organisationId,
            string organisationName,
            string driverId,
            string driverFirstName,
            string driverLastName,
            string emailAddress,
            string logMessage, List<AttachmentModel> attachments);

        /// <summary>
        /// Takes the same request type as CreateTicketAsync but returns no string result.
        /// </summary>
        Task AttachLogFileAsync(TicketCreateDto request);
    }
}
