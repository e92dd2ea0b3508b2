/*
 * Synchronises one locally saved inspection with the server. The public ExecuteAsync receives a
 * sync cache entry and returns success at once if the entry is already marked synced. Otherwise
 * the private overload loads the inspection by record id, within the organisation group of the
 * selected account's first driver. An inspection that already has a nonzero server InspectionId is
 * reported as synced without being posted. Any other is posted through IInspectionResponse, and
 * when a response comes back a RefreshInspectionSyncStatusMessage is broadcast. Exceptions become
 * a failed SyncResult that carries the exception message.
 */
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Messages;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Synchronization
{
    /// <summary>
    /// Class <c>InspectionRunner</c>
    /// </summary>
    internal class InspectionRunner : IInspectionRunner
    {
        private readonly ILogger<InspectionRunner> _logger;
        private readonly IApplicationStore _store;
        private readonly IInspectionResponse _response;
        private readonly IUserAccountInfo _account;

        public InspectionRunner(ILogger<InspectionRunner> logger, IApplicationStore store, IInspectionResponse response, IUserAccountInfo account)
        {
            _logger = logger;
            _store = store;
            _response = response;
            _account = account;
        }

        /// <summary>
        /// ExecuteAsync method to post an inspection to the api.
        /// </summary>
        public async Task<SyncResult> ExecuteAsync(ISyncCache item)
        {
            // Success is returned rather than failure, so an entry that is already synced is not
            // posted a second time by this runner.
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

        /// <summary>
        /// Method <c>ExecuteAsync</c>
        /// </summary>
        private async Task<SyncResult> ExecuteAsync(long id)
        {
            _logger.LogDebug("Executing sync for inspection {id}", id);

            try
            {
                // The organisation group comes from the first driver of the selected account. Any
                // exception from this lookup or from the store query lands in the outer catch and
                // is returned as a failed result.
                var inspection = await _store.Inspections.SelectByIdAsync(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, id);

                if (inspection == null)
                {
                    _logger.LogWarning("Inspection not found {id}", id);
                    return new SyncResult()
                    {
                        Success = false,
                        LastStatus = $"Inspection {id} not found"
                    };
                }

                _logger.LogDebug("Checking for existing server InspectionId on inspection {1} - {2}.", inspection.Id, inspection.InspectionId);

                // A nonzero InspectionId is treated as an id already assigned by the server, so
                // the record is reported as synced and not posted again.
                if (inspection.InspectionId != 0)
                {
                    _logger.LogDebug("Inspection {1} - {2} has already been synced. Don't sync again and return sync success.", inspection.Id, inspection.InspectionId);

                    return new SyncResult()
                    {
                        Success = true
                    };
                }

                _logger.LogDebug("Inspection {1} - {2} has not been synced. Post to server.", inspection.Id, inspection.InspectionId);
                var response = await _response.PostInspectionAsync(inspection.ToUIModel());

                // A null response sends no refresh message, yet the method still returns success
                // below.
                if (response is not null)
                {
                    var uiElement = new RefreshInspectionSyncStatusPayload
                    {
                        InspectionId = id,
                        AssetId = response.AssetId
                    };

                    // The inner catch stops a messaging failure from turning a completed post into
                    // a failed sync; the error is only logged.
                    try
                    { 
                        WeakReferenceMessenger.Default.Send(new RefreshInspectionSyncStatusMessage(uiElement));
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, ex.Message);
                    }
                }
                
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
