/*
 * Reads, creates, updates and deletes Zendesk tickets by id and lists them by external id with
 * paging. Attachments can be uploaded from a file name and bytes or from a prepared DTO.
 */
using ValroLio.Logging.Api.Shared.Dto;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ValroLio.Logging.Api.Client.Interfaces
{
    public interface IZendeskRepository
    {
        /// <summary>
        /// page and pageSize default to 0 and are passed on unchanged.
        /// </summary>
        Task<IReadOnlyList<TicketGetDto>> GetTicketsByExternalIdAsync(long externalId, int page = 0, int pageSize = 0);
        Task<TicketGetDto> GetTicketAsync(long ticketId);
        Task<string> CreateTicketAsync(TicketCreateDto ticket);
        Task<string> UpdateTicketAsync(long ticketId, TicketUpdateDto ticket);
        Task<string> DeleteTicketAsync(long ticketId);
        Task<TicketUploadDto> UploadAttachmentAsync(string fileName, byte[] data);
        Task<TicketUploadDto> UploadAttachmentAsync(TicketAttachmentDto attachment);
    }
}
