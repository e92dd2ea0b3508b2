/*
 * Fetches fleet selection data from the web API and turns it into client models: countries, asset,
 * fuel, unit, location, cost and currency types, plus asset icons and colours and regional
 * settings. Each public method follows one pattern. It calls the inherited SubmitWebRequestAsync
 * with a route from SelectionsRoutes, a newly built request DTO and the inherited Parameters. It
 * then converts ResponseData through a SelectionsConverters overload and wraps the result with
 * ToResponseModel on that same response. The class keeps no state of its own; the instance URL and
 * parameters are handed to the base class in the constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using static TalsaTix.Mobile.Core.WebApi.Shared.Routes.FleetWebApiRoutes;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    /// <summary>
    /// The class is internal, so callers outside this assembly reach it through
    /// ITalsaTixFleetApiSelectionsClient. A new selection endpoint needs a route, a response DTO
    /// and a matching converter overload before a method written in this pattern will compile.
    /// </summary>
    internal class TalsaTixFleetApiSelectionsClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiSelectionsClient
    {
        /// <summary>
        /// Both arguments go to the base constructor unchanged; no checks on the URL or parameters
        /// happen here.
        /// </summary>
        public TalsaTixFleetApiSelectionsClient(string instanceUrl,
                                           ITalsaTixMobileWebApiParameters parameters) :
            base(instanceUrl, parameters)
        {
        }

        /// <summary>
        /// The generic argument of SubmitWebRequestAsync is the DTO shape expected back from the
        /// route. ToResponseModel on the same response object keeps that response's metadata
        /// alongside the converted List&lt;ModelCountry&gt;.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelCountry>>> GetCountryCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCountry>>(SelectionsRoutes.GetCountryCollectionRoute,
                                                              new DtoReqGeneralGetCollection(),
                                                              Parameters);

            // ResponseData is converted without checking the response first. How a failed request
            // or absent data is turned into a model depends on the converter and on
            // ToResponseModel, not on this method.
            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// Same request shape as the country call, only the route, DTO type and converter overload
        /// differ.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelAssetType>>> GetAssetTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoAssetType>>(SelectionsRoutes.GetAssetTypeCollectionRoute,
                                                                new DtoReqGeneralGetCollection(),
                                                                Parameters);

            // C# chooses the ToModelCollection overload from the static type List<DtoAssetType>. A
            // new DTO type without a matching overload fails at compile time instead of at run
            // time.
            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelFuelType>>> GetFuelTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoFuelType>>(SelectionsRoutes.GetFuelTypeCollectionRoute,
                                                               new DtoReqGeneralGetCollection(),
                                                               Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// This endpoint returns one DtoAssetIconAndColor object rather than a list. That is why
        /// the single-object ToModel overload is used and the result is one ModelAssetIconAndColor.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAssetIconAndColor>> GetAssetIconAndColorCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<DtoAssetIconAndColor>(SelectionsRoutes.GetAssetIconAndColorCollectionRoute,
                                                                  new DtoReqGeneralGetCollection(),
                                                                  Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModel(response.ResponseData));
        }

        /// <summary>
        /// Measurement and consumption unit types use separate routes and DTOs even though both
        /// follow the same collection pattern.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelMeasurementUnitType>>> GetMeasurementUnitTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoMeasurementUnitType>>(SelectionsRoutes.GetMeasurementUnitTypeCollectionRoute,
                                                                          new DtoReqGeneralGetCollection(),
                                                                          Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelConsumptionUnitType>>> GetConsumptionUnitTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoConsumptionUnitType>>(SelectionsRoutes.GetConsumptionUnitTypeCollectionRoute,
                                                                          new DtoReqGeneralGetCollection(),
                                                                          Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// The three country-related lookups, display format, language and time zone, are separate
        /// calls to separate routes. Nothing here combines them.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryDisplayFormat>>> GetCountryDisplayFormatCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCountryDisplayFormat>>(SelectionsRoutes.GetCountryDisplayFormatCollectionRoute,
                                                                           new DtoReqGeneralGetCollection(),
                                                                           Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryLanguage>>> GetCountryLanguageCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCountryLanguage>>(SelectionsRoutes.GetCountryLanguageCollectionRoute,
                                                                      new DtoReqGeneralGetCollection(),
                                                                      Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryTimeZone>>> GetCountryTimeZoneCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCountryTimeZone>>(SelectionsRoutes.GetCountryTimeZoneCollectionRoute,
                                                                      new DtoReqGeneralGetCollection(),
                                                                      Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// The location colour and shape type lists are fetched independently of each other and of
        /// any location data.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationColour>>> GetLocationColourCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoLocationColour>>(SelectionsRoutes.GetLocationColourCollectionRoute,
                                                                     new DtoReqGeneralGetCollection(),
                                                                     Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationShapeType>>> GetLocationShapeTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoLocationShapeType>>(SelectionsRoutes.GetLocationShapeTypeCollectionRoute,
                                                                        new DtoReqGeneralGetCollection(),
                                                                        Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// This is the only method that sends a DtoReqGenericGetCollectionById instead of
        /// DtoReqGeneralGetCollection. The object is created with no properties set here. Its
        /// converted result is typed as the generic ModelBasicSelectionItem rather than a
        /// cost-specific model.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelBasicSelectionItem>>> GetCostTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCostType>>(SelectionsRoutes.GetCostTypeCollectionRoute,
                                                               new DtoReqGenericGetCollectionById(),
                                                               Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// Currency DTOs convert to ModelCurrencyTypeItem, so the model name does not follow the
        /// DtoXxx to ModelXxx pairing of the other lists.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelCurrencyTypeItem>>> GetCurrencyTypeCollectionAsync()
        {
            var response =
                await SubmitWebRequestAsync<List<DtoCurrencyType>>(SelectionsRoutes.GetCurrencyTypeCollectionRoute,
                                                                   new DtoReqGeneralGetCollection(),
                                                                   Parameters);

            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }


        /// <summary>
        /// Like the icon-and-colour call, this endpoint returns a single DtoRegionalSettings
        /// object. The converter called is named ToModelCollection, but overload resolution picks
        /// the one taking DtoRegionalSettings and produces one ModelRegionalSettings.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelRegionalSettings>> GetAllRegionalSettingsSelectionsAsync()
        {
            var response =
                await SubmitWebRequestAsync<DtoRegionalSettings>(SelectionsRoutes.GetAllRegionalSettingsSelectionsRoute,
                                                                 new DtoReqGeneralGetCollection(),
                                                                 Parameters);

            // Changing the converter's return type here would break the
            // ITalsaTixHttpResponseModel<ModelRegionalSettings> result the interface method
            // promises.
            return response.ToResponseModel(SelectionsConverters.ToModelCollection(response.ResponseData));
        }
    }
}
