/*
 * Contract for raising SalesForce cases, either from a prepared CaseDto or from organisation,
 * driver and contact details with a log message and attachments.
 */
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Logging.Models;

namespace ValroLio.Mobile.Logging.Services.SalesForce;

public interface ISalesForceLoggingService
{
    Task<string> CreateCaseAsync(CaseDto caseDto);
    Task<string> CreateCaseWithAttachmentsAsync(string organisationId,
        string organisationName,
        string driverId,
        string driverFirstName,
        string driverLastName,
        string emailAddress,
        string logMessage, List<AttachmentModel> attachments);
}
