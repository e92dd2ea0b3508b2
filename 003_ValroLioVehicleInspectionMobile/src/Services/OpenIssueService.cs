/*
 * Keeps in-memory lists of open issues awaiting approval, one for the vehicle and one for the
 * trailer, and passes approve, decline and comment calls on to request objects. The organisation
 * group id for each lookup comes from the first driver of the selected account.
 * RefreshOpenIssuesApprovalRequired fills the two lists from the API, adding only issues not
 * already present, while RemoveOpenIssue takes them out. GetOpenIssues asks the request layer for
 * issues only when the maintenance settings allow approving previous repairs for that group.
 */
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Converters;

namespace ValroLio.VehicleInspection.Mobile.Services;

/// <summary>
/// Holds the approval-required issue lists for the current vehicle and trailer.
/// </summary>
class OpenIssueService : IOpenIssueService
{

    IOpenIssueRequest openIssueRequests;
    ICommentRequest commentRequests;
    IUserAccountInfo account;
    IMaintenanceSettingsService maintenance;
    IApplicationStore applicationStore;
    IVehicleInspectionMobileClient client;

    public OpenIssueService(IOpenIssueRequest openIssueRequests, ICommentRequest commentRequests, IUserAccountInfo account, 
        IMaintenanceSettingsService maintenance, IApplicationStore applicationStore, IVehicleInspectionMobileClient client)
    {
        this.openIssueRequests = openIssueRequests;
        this.commentRequests = commentRequests;
        this.account = account;
        this.maintenance = maintenance;
        this.applicationStore = applicationStore;
        this.client = client;
    }

    public List<OpenIssueModel> VehicleOpenIssuesApprovalRequired { get; set; } = new();
    public List<OpenIssueModel> TrailerOpenIssuesApprovalRequired { get; set; } = new();
    public List<OpenIssueModel> CurrentOpenIssuesList { get; set; } = new();

    public void ApproveOpenIssue(OpenIssueModel openIssue)
    {
        openIssueRequests.ApproveOpenIssue(openIssue);
    }

    public void DeclineOpenIssue(OpenIssueModel openIssue)
    {
        openIssueRequests.DeclineOpenIssue(openIssue);
    }

    /// <summary>
    /// Checks the vehicle list first and stops there if the id is found, so an id present in both
    /// lists is removed only from the vehicle list. An unknown id changes nothing.
    /// </summary>
    public void RemoveOpenIssue(long openIssueId)
    {
        if (VehicleOpenIssuesApprovalRequired.Any(x => x.OpenIssueId == openIssueId))
        {
            VehicleOpenIssuesApprovalRequired.RemoveAll(x => x.OpenIssueId == openIssueId);
        }
        else if (TrailerOpenIssuesApprovalRequired.Any(x => x.OpenIssueId == openIssueId))
        {
            TrailerOpenIssuesApprovalRequired.RemoveAll(x => x.OpenIssueId == openIssueId);
        }
    }

    public void GetOpenIssueComments(long orgId, long openIssueId, Action<List<OpenIssueCommentModel>> refresh)
    {
        commentRequests.GetOpenIssueComments(orgId, openIssueId, refresh);
    }

    /// <summary>
    /// When ShowApprovePreviousRepairs is false for the group, no request is made and the refresh
    /// callback is never called.
    /// </summary>
    public void GetOpenIssues(long assetId, Action<List<OpenIssueModel>> refresh)
    {
        if (maintenance.ShowApprovePreviousRepairs(account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId))
        {
            openIssueRequests.GetOpenIssues(account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, assetId, refresh);
        }
    }

    public async Task<List<OpenIssueModel>?> GetOpenIssuesFromDatabaseAsync(long assetId)
    {
        var dataStoreModel = await applicationStore.OpenIssue.GetOpenIssueByIdAsync(account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, assetId);
        return dataStoreModel.ToUIModelCollection();
    }

    /// <summary>
    /// Only issues with status ApprovalRequired are added, and only if their id is not already in
    /// the target list. Existing entries are neither updated nor removed. For example, if the API
    /// returns ids 5 (ApprovalRequired) and 6 (another status) and the vehicle list already holds
    /// 5, nothing is added.
    /// </summary>
    public async Task RefreshOpenIssuesApprovalRequired(long assetId, bool isVehicle)
    {
        var openIssuesFromApi = await client.OpenIssueRepo.GetOpenIssuesByAssetIdAsync(account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, assetId);
        if (openIssuesFromApi.Any(x => x.Status is Api.Shared.Enums.OpenIssueStatus.ApprovalRequired))
        {
            foreach (var openIssue in openIssuesFromApi.Where(x => x.Status is Api.Shared.Enums.OpenIssueStatus.ApprovalRequired).ToList())
            {
                if (isVehicle)
                {
                    if (!VehicleOpenIssuesApprovalRequired.Any(x => x.OpenIssueId == openIssue.OpenIssueId))
                    {
                        // The API item is converted to the data-store model first and then to
                        // OpenIssueModel, the same type GetOpenIssuesFromDatabaseAsync returns.
                        VehicleOpenIssuesApprovalRequired.Add(
                        OpenIssueConverter.ToUIModel(OpenIssueConverter.ToDataStoreModel(openIssue)));
                        continue;
                    }
                }
                else
                {
                    if (!TrailerOpenIssuesApprovalRequired.Any(x => x.OpenIssueId == openIssue.OpenIssueId))
                    {
                        TrailerOpenIssuesApprovalRequired.Add(
                        OpenIssueConverter.ToUIModel(OpenIssueConverter.ToDataStoreModel(openIssue)));
                        continue;
                    }
                }
            }
        }
    }
}
