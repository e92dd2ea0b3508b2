/*
 * Asynchronous comment lookups for an organisation, returning the comments attached to either one
 * step record or one open issue.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface ICommentRepository
    {
        Task<List<StepRecordCommentDto>> GetCommentsByStepRecordIdAsync(long orgId, long stepRecordId);
        Task<List<OpenIssueCommentDto>> GetCommentsByOpenIssueIdAsync(long orgId, long openIssueId);
    }
}
