/*
 * Sends the outcome of one locally held open issue to the server. ExecuteAsync returns success for
 * entries already marked synced. Otherwise it loads the issue by record id, within the
 * organisation group of the selected account's first driver, and calls the decline or approve
 * endpoint of IOpenIssueResponse according to the issue's status. A missing issue or any exception
 * produces a failed SyncResult.
 */
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Synchronization
{
    /// <summary>
    /// Class <c>OpenIssueRunner</c> 
    /// </summary>
    internal class OpenIssueRunner : Interfaces.IOpenIssueRunner
    {
        private readonly ILogger<OpenIssueRunner> _logger;
        private readonly IApplicationStore _store;
        private readonly IOpenIssueResponse _response;
        private readonly IUserAccountInfo _account;

        public OpenIssueRunner(ILogger<OpenIssueRunner> logger, IApplicationStore store, IOpenIssueResponse response, IUserAccountInfo account)
        {
            _logger = logger;
            _store = store;
            _response = response;
            _account = account;
        }

        public async Task<SyncResult> ExecuteAsync(ISyncCache item)
        {
            // Entries that are already synced report success without any store or network call.
            if (item.Synced)
            {
                _logger.LogWarning("Open issue already synced {@item}", item);
                return new SyncResult()
                {
                    Success = true
                };
            }

            return await ExecuteAsync(item.RecordId);
        }

        private async Task<SyncResult> ExecuteAsync(long id)
        {
            _logger.LogDebug("Executing sync for open issue {id}", id);
            try
            {
                // Any exception from the driver lookup, the store query or the network call is
                // caught below and returned as a failed result carrying the message.
                var openIssue = await _store.OpenIssue.SelectByIdAsync(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, id);
                if (openIssue == null)
                {
                    _logger.LogWarning("Open issue not found {id}", id);
                    return new SyncResult()
                    {
                        Success = false,
                        LastStatus = $"Open issue {id} not found"
                    };
                }
                // Open maps to a decline call and Resolved to an approve call; for example, an
                // issue still Open is sent through DeclineOpenIssueAsync.
                switch (openIssue.Status)
                {
                    case OpenIssueStatus.Open:
                        await _response.DeclineOpenIssueAsync(openIssue.ToUIModel());
                        break;
                    case OpenIssueStatus.Resolved:
                        await _response.ApproveOpenIssueAsync(openIssue.ToUIModel());
                        break;
                }
                // Reached for every status, including statuses with no case above, for which no
                // request was made.
                return new SyncResult()
                {
                    Success = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return new SyncResult()
                {
                    Success = false,
                    LastStatus = ex.Message
                };
            }
        }
    }
}
