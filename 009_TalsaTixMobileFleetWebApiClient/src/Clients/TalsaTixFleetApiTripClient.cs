/*
 * Wraps the fleet trip web API by turning each call into a request DTO and sending it to a fixed
 * route through the inherited SubmitWebRequestAsync, using the base class's Parameters. Each
 * method then maps the DTOs in the response to model types and wraps them with
 * HttpResponseConverters.ToResponseModel. The read methods come in asset and driver pairs that
 * differ only in the identifying field and the route. The combined reads also send cost, fuel and
 * last-entry paging values. Both update methods post to one shared route, and the class adds no
 * fields of its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;
using Routes = TalsaTix.Mobile.Core.WebApi.Shared.Routes;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiTripClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiTripClient
    {
        /// <summary>
        /// Passes both arguments to the base constructor unchanged; this class does nothing else at
        /// construction.
        /// </summary>
        public TalsaTixFleetApiTripClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
        }

        /// <summary>
        /// beforeTripId and afterTripId are copied unchanged, including null, and nothing checks
        /// how they relate to each other.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            // A null eventIds becomes an empty list, and ToList copies any other sequence, so
            // later changes to the caller's collection do not reach the request.
            var dto = new DtoReqTripsGetTripListByAssetId
            {
                AssetId = assetId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                AfterTripId = afterTripId,
                BeforeTripId = beforeTripId
            };

            // The read methods pass true and a fresh empty instance of the expected response type
            // as the last two arguments; the update methods below pass false and null there
            // instead.
            var response = await SubmitWebRequestAsync<List<DtoTrip>>(Routes.FleetWebApiRoutes.TripRoutes.GetTripCollectionByAssetIdRoute, dto, Parameters, true, new List<DtoTrip>());

            // The raw response and the converted ModelTrip list go to ToResponseModel together,
            // with the same false flag that every method in this class passes.
            return HttpResponseConverters.ToResponseModel(response, TripConverters.ToModelCollection(response.ResponseData), false);
        }

        /// <summary>
        /// Same steps as the asset version, but the request carries DriverId and goes to the driver
        /// route.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            var dto = new DtoReqTripsGetTripListByDriverId
            {
                DriverId = driverId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                BeforeTripId = beforeTripId,
                AfterTripId = afterTripId
            };

            var response = await SubmitWebRequestAsync<List<DtoTrip>>(Routes.FleetWebApiRoutes.TripRoutes.GetTripCollectionByDriverIdRoute, dto, Parameters, true, new List<DtoTrip>());

            return HttpResponseConverters.ToResponseModel(response, TripConverters.ToModelCollection(response.ResponseData), false);
        }

        /// <summary>
        /// viewMode is sent as a plain int without any range check, and this request carries no
        /// before/after paging ids.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSubTrip>>> GetSubTripCollectionByTripIdAsync(long tripId, int viewMode, IEnumerable<long> eventIds)
        {
            var dto = new DtoReqTripsGetSubTripListByTripInfo
            {
                TripId = tripId,
                ViewMode = viewMode,
                EventIds = (eventIds ?? new List<long>()).ToList()
            };

            var response = await SubmitWebRequestAsync<List<DtoSubTrip>>(Routes.FleetWebApiRoutes.TripRoutes.GetSubTripCollectionByTripInfoRoute, dto, Parameters, true, new List<DtoSubTrip>());

            // An overload of TripConverters.ToModelCollection handles DtoSubTrip, so the result
            // holds ModelSubTrip items.
            return HttpResponseConverters.ToResponseModel(response, TripConverters.ToModelCollection(response.ResponseData), false);
        }

        /// <summary>
        /// Reuses the request type from GetTripCollectionByAssetIdAsync, but the route returns
        /// trips and events outside trips together in one response.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            var dto = new DtoReqTripsGetTripListByAssetId
            {
                AssetId = assetId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                BeforeTripId = beforeTripId,
                AfterTripId = afterTripId
            };

            var response = await SubmitWebRequestAsync<DtoTripAndEventItemCollection>(Routes.FleetWebApiRoutes.TripRoutes.GetTripAndOutOfTripEventCollectionByAssetIdRoute, dto, Parameters, true, new DtoTripAndEventItemCollection());
            // ResponseData is read directly here, so this step relies on it holding an object;
            // trips and events are converted separately, each with its own converter.
            var model = new ModelTripAndEventItemCollection
            {
                TripCollection = TripConverters.ToModelCollection(response.ResponseData.TripCollection),
                EventItemCollection = EventConverters.ToModelCollection(response.ResponseData.EventItemCollection)
            };
            
            return HttpResponseConverters.ToResponseModel(response, model, false);
        }

        /// <summary>
        /// Driver twin of the asset method above; only the request type, id field and route differ.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            var dto = new DtoReqTripsGetTripListByDriverId
            {
                DriverId = driverId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                BeforeTripId = beforeTripId,
                AfterTripId = afterTripId
            };

            var response = await SubmitWebRequestAsync<DtoTripAndEventItemCollection>(Routes.FleetWebApiRoutes.TripRoutes.GetTripAndOutOfTripEventCollectionByDriverIdRoute, dto, Parameters, true, new DtoTripAndEventItemCollection());
            var model = new ModelTripAndEventItemCollection
            {
                TripCollection = TripConverters.ToModelCollection(response.ResponseData.TripCollection),
                EventItemCollection = EventConverters.ToModelCollection(response.ResponseData.EventItemCollection)
            };

            return HttpResponseConverters.ToResponseModel(response, model, false);
        }

        /// <summary>
        /// The three extra parameters are only copied into the request; paging by trip id works as
        /// in the plain trip reads.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            // lastEntryDate goes through ?.ToDto(), so a null date leaves LastEntryDate null
            // instead of throwing; the other nullable ids are copied as they are.
            var dto = new DtoReqTripsGetTripListByAssetId
            {
                AssetId = assetId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                BeforeTripId = beforeTripId,
                AfterTripId = afterTripId,
                LastCostEntryId = lastCostEntryId,
                LastFuelEntryId = lastFuelEntryId,
                LastEntryDate = lastEntryDate?.ToDto()
            };

            var response = await SubmitWebRequestAsync<DtoCombinedTripInfoCollection>(Routes.FleetWebApiRoutes.TripRoutes.GetCombinedTripInforCollectionByAssetIdRoute, dto, Parameters, true, new DtoCombinedTripInfoCollection());
            // Four collections are converted independently: trips through TripConverters, events
            // through EventConverters, and cost and fuel entries through two LogbookConverters
            // overloads.
            var model = new ModelCombinedTripInfoCollection
            {
                TripCollection = TripConverters.ToModelCollection(response.ResponseData.TripCollection),
                EventItemCollection = EventConverters.ToModelCollection(response.ResponseData.EventItemCollection),
                CostEntryCollection = LogbookConverters.ToModelCollection(response.ResponseData.CostEntryCollection),
                FuelPurchaseEntryCollection = LogbookConverters.ToModelCollection(response.ResponseData.FuelPurchaseEntryCollection)
            };

            return HttpResponseConverters.ToResponseModel(response, model, false);
        }

        public async Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            // Same fields as the asset version, with DriverId in place of AssetId.
            var dto = new DtoReqTripsGetTripListByDriverId
            {
                DriverId = driverId,
                EventIds = (eventIds ?? new List<long>()).ToList(),
                BeforeTripId = beforeTripId,
                AfterTripId = afterTripId,
                LastCostEntryId = lastCostEntryId,
                LastFuelEntryId = lastFuelEntryId,
                LastEntryDate = lastEntryDate?.ToDto()
            };

            var response = await SubmitWebRequestAsync<DtoCombinedTripInfoCollection>(Routes.FleetWebApiRoutes.TripRoutes.GetCombinedTripInforEventCollectionByDriverIdRoute, dto, Parameters, true, new DtoCombinedTripInfoCollection());
            var model = new ModelCombinedTripInfoCollection
            {
                TripCollection = TripConverters.ToModelCollection(response.ResponseData.TripCollection),
                EventItemCollection = EventConverters.ToModelCollection(response.ResponseData.EventItemCollection),
                CostEntryCollection = LogbookConverters.ToModelCollection(response.ResponseData.CostEntryCollection),
                FuelPurchaseEntryCollection = LogbookConverters.ToModelCollection(response.ResponseData.FuelPurchaseEntryCollection)
            };

            return HttpResponseConverters.ToResponseModel(response, model, false);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateTripClassificationAsync(long tripId, ModelTripClassificationType classification)
        {
            // Only Id and Classification are set on the inner DtoTripUpdate; the wrapper's own Id
            // is not assigned here, while UpdateTripParametersAsync assigns it.
            var dto = new DtoReqGenericSave<DtoTripUpdate>
            {
                Dto = new DtoTripUpdate
                {
                    Id = tripId,
                    Classification = classification.ToDto()
                }
            };

            // Shares the route with UpdateTripParametersAsync, so both updates send the same
            // request shape.
            var response = await SubmitWebRequestAsync<string>(Routes.FleetWebApiRoutes.TripRoutes.UpdateTripParametersRoute, dto, Parameters, false, null);

            // The string in the response is returned as it is, without any conversion.
            return HttpResponseConverters.ToResponseModel(response, response.ResponseData, false);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateTripParametersAsync(ModelTripUpdate model)
        {
            // model is dereferenced for Id and ToDto, so a null model throws here; its Id goes on
            // the wrapper and the whole model is converted for Dto.
            var dto = new DtoReqGenericSave<DtoTripUpdate>
            {
                Id = model.Id,
                Dto = model.ToDto()
            };

            // Uses the same false/null arguments as the classification update.
            var response = await SubmitWebRequestAsync<string>(Routes.FleetWebApiRoutes.TripRoutes.UpdateTripParametersRoute, dto, Parameters, false, null);

            return HttpResponseConverters.ToResponseModel(response, response.ResponseData, false);
        }
    }
}
