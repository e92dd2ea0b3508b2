/*
 * Declares logbook operations for cost entries and fuel purchase entries. Each kind can be listed
 * for an asset over a DateTime range, read by id, saved and deleted. Saves and deletes return a
 * string payload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiLogbookClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// Both dates are plain DateTime values, so any time zone handling is left to the caller.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelCostEntry>>> GetCostEntriesAsync(
            long assetId,
            DateTime fromDate,
            DateTime toDate
        );

        Task<ITalsaTixHttpResponseModel<ModelCostEntry>> GetCostEntryAsync(long costEntryId);

        Task<ITalsaTixHttpResponseModel<string>> SaveCostEntryAsync(ModelCostEntry costEntry);

        /// <summary>
        /// A cost entry delete needs two ids: the costEntryId and a recurringCostId.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> DeleteCostEntryAsync(
            long costEntryId, long recurringCostId
        );

        Task<ITalsaTixHttpResponseModel<List<ModelFuelPurchaseEntry>>> GetFuelPurchaseEntryCollectionByDateRangeAsync(
            long assetId, DateTime fromDate, DateTime toDate
        );

        Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryByIdAsync(
            long fuelEntryId
        );

        /// <summary>
        /// Although the name ends in ById, this call takes only an assetId and returns a single
        /// entry rather than a list.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetLastFuelPurchaseEntryAssetIdByIdAsync(
            long assetId
        );

        Task<ITalsaTixHttpResponseModel<string>> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry);

        Task<ITalsaTixHttpResponseModel<string>> DeleteFuelPurchaseEntryAsync(long fuelEntryId);
    }
}
