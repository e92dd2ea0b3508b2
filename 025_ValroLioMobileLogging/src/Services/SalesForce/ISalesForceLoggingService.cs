using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Mobile.Logging.Models;

namespace ValroLio.Mobile.Logging.Services.SalesForce;

/// <summary>
///     Interface for communicating with a SalesForce logging service.
/// </summary>
public interface ISalesForceLoggingService
{
    Task<string> CreateCaseAsync(CaseDto caseDto);

    /// <summary>
    ///     Uploads a file as an attachment to a Sales Force Case using assigned Case ID.
    /// </summary>
    /// <returns>
    ///     <para>The generated 'AttachmentID' that can be used to insert the inline image.</para>
    ///     <para>When images are uploaded with this service the 'IMG_LINK' is the binary data of the image itself.</para>
    /// </returns>
    Task<string> UploadAttachmentAsync(CaseAttachmentDto attachmentDto);

    /// <summary>
    ///     Creates a case with attachments to SalesForce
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
    ///     a list of attachments
    /// </param>
    /// <returns>
    ///     the case ID
    /// </returns>
    Task<string> CreateCaseWithAttachmentsAsync(
        string? organisationId,
        string? organisationName,
        string? driverId,
        string? driverFirstName,
        string? driverLastName,
        string? emailAddress,
        string logMessage,
        List<AttachmentModel> attachments);
}
