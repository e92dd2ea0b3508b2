using System.Threading.Tasks;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Response contract for open issue decisions. Approve and decline return the backend OpenIssueDto
/// rather than a success flag, and SaveOpenIssueAsync returns the local key as a long.
/// </summary>
public interface IOpenIssueResponse
{
    #region Methods

    /// <summary>
    /// Approves the open issue asynchronously.
    /// </summary>
    /// <param name="openIssue">The open issue to approve.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<OpenIssueDto> ApproveOpenIssueAsync(OpenIssueModel openIssue);

    /// <summary>
    /// Declines the open issue asynchronously.
    /// </summary>
    /// <param name="openIssue">The open issue to decline.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<OpenIssueDto> DeclineOpenIssueAsync(OpenIssueModel openIssue);

    /// <summary>
    /// Saves the open issue asynchronously.
    /// </summary>
    /// <param name="data">The open issue data to save.</param>
    /// <returns>The primary key.</returns>
    Task<long> SaveOpenIssueAsync(OpenIssueData data);

    #endregion
}
