/*
 * Open issue operations: approving or declining a given issue, each returning an OpenIssueDto, and
 * listing the open issues of one asset.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IOpenIssueRepository
    {
        Task<OpenIssueDto> ApproveOpenIssueAsync(OpenIssueDto openIssue);
        Task<OpenIssueDto> DeclineOpenIssueAsync(OpenIssueDto openIssue);
        Task<List<OpenIssueDto>> GetOpenIssuesByAssetIdAsync(long orgId, long assetId);
    }
}
