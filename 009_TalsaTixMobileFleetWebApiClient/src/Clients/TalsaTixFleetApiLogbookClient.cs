/*
 * Wraps the fleet logbook web API calls for cost entries and fuel purchase entries behind typed
 * async methods. Each method follows the same path: it builds a generic request DTO, submits it
 * through the base class's SubmitWebRequestAsync with a route from FleetWebApiRoutes.LogbookRoutes
 * and the shared Parameters, then turns the returned DTOs into model objects with converter
 * extension methods. ToResponseModel then wraps that result with the original response. The class
 * keeps no state of its own beyond what the base class holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;


namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiLogbookClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiLogbookClient
    {
        #region Constructors
        /// <summary>
        /// The instance URL and parameters are only forwarded to the base class, whose Parameters
        /// property every method below passes on each request.
        /// </summary>
        public TalsaTixFleetApiLogbookClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
            
        }
        #endregion
        #region ITalsaTixFleetApiLogbookClient implementation

        public async Task<ITalsaTixHttpResponseModel<List<ModelCostEntry>>> GetCostEntriesAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            // The asset id travels in the generic Id field, and both DateTime bounds are converted
            // with ToZonedDateTime before sending.
            var request = new DtoReqGenericGetByDateRange
            {
                Id = assetId,
                FromDate = fromDate.ToZonedDateTime(),
                ToDate =  toDate.ToZonedDateTime()
            };

            // The last argument fixes the response data type as List<DtoCostEntry> for generic
            // inference. The collection calls pass true for the flag, while every single-item call
            // passes false.
            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Cost.GetCostEntriesRoute, request, this.Parameters, true, new List<DtoCostEntry>());

            // The DTO list is mapped to a list of models, and ToResponseModel wraps that list
            // together with the original response.
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<ModelCostEntry>> GetCostEntryAsync(long costEntryId)
        {
            var request = new DtoReqGenericGetById
            {
                Id = costEntryId,
            };

            // The expression null as DtoCostEntry creates no object; it only gives the compiler
            // the response data type.
            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Cost.GetCostEntryByIdRoute, request, this.Parameters, false, null as DtoCostEntry);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveCostEntryAsync(ModelCostEntry costEntry)
        {
            // The entry's Id is sent twice: once in the request's Id field and again inside the
            // DTO produced by ToDto.
            var request = new DtoReqGenericSave<DtoCostEntry>
            {
                Id = costEntry.Id,
                Dto = costEntry.ToDto(),
            };

            // Save and delete calls ask for a plain string response, which is returned unchanged
            // rather than converted to a model.
            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Cost.SaveCostEntryRoute, request, this.Parameters, false, null as string);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteCostEntryAsync(long costEntryId, long recurringCostId)
        {
            // ExtraId carries the recurring cost id next to the cost entry id, so one delete
            // request names both.
            var request = new DtoReqGenericDeleteById
            {
                Id = costEntryId,
                ExtraId = recurringCostId
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Cost.DeleteCostEntryRoute, request, this.Parameters, false, null as string);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelFuelPurchaseEntry>>> GetFuelPurchaseEntryCollectionByDateRangeAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            // This request is built the same way as the cost date-range request: the asset id goes
            // in Id and the bounds are converted with ToZonedDateTime.
            var request = new DtoReqGenericGetByDateRange
            {
                Id = assetId,
                FromDate = fromDate.ToZonedDateTime(),
                ToDate = toDate.ToZonedDateTime()
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Fuel.GetFuelPurchaseEntryCollectionByDateRangeRoute, request, this.Parameters, true, new List<DtoFuelPurchaseEntry>());

            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryByIdAsync(long fuelEntryId)
        {
            var request = new DtoReqGenericGetById
            {
                Id = fuelEntryId,
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Fuel.GetFuelPurchaseEntryByIdRoute, request, this.Parameters, false, null as DtoFuelPurchaseEntry);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        public async Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetLastFuelPurchaseEntryAssetIdByIdAsync(long assetId)
        {
            // The Id here is an asset id, not a fuel entry id, even though the request type
            // matches the by-id lookup above.
            var request = new DtoReqGenericGetById
            {
                Id = assetId,
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Fuel.GetLastFuelPurchaseEntryAssetIdByIdRoute, request, this.Parameters, false, null as DtoFuelPurchaseEntry);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry)
        {
            // As with cost entries, the model's Id is sent both in the request and inside the
            // converted DTO.
            var request = new DtoReqGenericSave<DtoFuelPurchaseEntry>
            {
                Id = fuelEntry.Id,
                Dto = fuelEntry.ToDto(),
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Fuel.SaveFuelPurchaseEntryRoute, request, this.Parameters, false, null as string);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteFuelPurchaseEntryAsync(long fuelEntryId)
        {
            // Unlike the cost delete, ExtraId is not set here, so it keeps its default value.
            var request = new DtoReqGenericDeleteById
            {
                Id = fuelEntryId
            };

            var response = await this.SubmitWebRequestAsync(FleetWebApiRoutes.LogbookRoutes.Fuel.DeleteFuelPurchaseEntryRoute, request, this.Parameters, false, null as string);

            return response.ToResponseModel(response.ResponseData);
        }
        #endregion
    }
}
