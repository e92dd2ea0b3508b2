/*
 * Creates SalesForce cases and uploads case attachments; each call yields the service's string
 * response.
 */
using ValroLio.Logging.Api.Shared.Dto;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ValroLio.Logging.Api.Client.Interfaces
{
    public interface ISalesForceRepository
    {
        Task<string> CreateCaseAsync(CaseDto caseDto);
        Task<string> UploadAttachmentAsync(CaseAttachmentDto attachmentDto);
    }
}
