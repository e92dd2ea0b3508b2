/*
 * Wraps the fleet utility web endpoints. Each public method builds either a query-parameter
 * dictionary or a request body, sends it with the shared Parameters through the base class's
 * SubmitWebRequestAsync, and wraps the returned string or DTO with ToResponseModel, using ToModel
 * where a DTO must become a client model. Only the conversion-unit lookup keeps state: a static
 * dictionary caches non-blank unit strings per enum triple, so repeated lookups skip the request.
 * Volume conversion also returns without a request when the normalized value already equals the
 * requested target.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    /// <summary>
    /// Request sending and the Parameters object come from the base class, which receives the
    /// instance URL and parameters unchanged from the constructor.
    /// </summary>
    internal class TalsaTixFleetApiUtilityClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiUtilityClient
    {
        /// <summary>
        /// Static, so one cache is shared by every instance and every instance URL for the life of
        /// the process. Keys are the three enum values cast to byte, e.g. unit 1, consumption 2,
        /// measurement 0 gives key (1, 2, 0).
        /// </summary>
        private static Dictionary<Tuple<byte, byte, byte>, string> _unitDictionary =
            new Dictionary<Tuple<byte, byte, byte>, string>();


        public TalsaTixFleetApiUtilityClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters)
            : base(instanceUrl, parameters)
        { }

        public async Task<ITalsaTixHttpResponseModel<string>> GetUserConversionUnitAsync(
            CoreEnums.UnitType unitType,
            CoreEnums.ConsumptionType consumptionType,
            CoreEnums.MeasurementType measurementType)
        {
            //we are passing a byte to match the PossibleUnit enum when saving.
            //an enum is useless since it's impossible to send an enum of another type. (see unitType below)
            //pushing a number is easier.
            var key = new Tuple<byte, byte, byte>((byte)unitType, (byte)consumptionType, (byte)measurementType);
            // A cache hit builds a new response model around the stored string and makes no
            // request.
            if (_unitDictionary.ContainsKey(key))
            {
                return new TalsaTixHttpResponseModel<string>(_unitDictionary[key]);
            }
            // The query values are the same byte numbers as the cache key, written as decimal
            // strings.
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "unitType", ((byte)unitType).ToString() },
                { "consumptionType", ((byte)consumptionType).ToString() },
                { "measurementType", ((byte)measurementType).ToString() }
            };

            //prevent the app from spamming the web service.
            //we don't need that much information since this call should not regularly done anyway. (just once or twice at start)

            var unit = await this.SubmitWebRequestAsync<string>(
                FleetWebApiRoutes.UtilityRoutes.GetConversionUnitDetailsRoute,
                this.Parameters,
                dictionaryParams);
            // Null or blank replies are not stored, so an empty answer leads to a fresh request on
            // the next call with the same key.
            if (!string.IsNullOrWhiteSpace(unit.ResponseData))
            {
                _unitDictionary[key] = unit.ResponseData;
            }

            // The response is wrapped whether or not it was cached, so a blank reply still reaches
            // the caller.
            return unit.ToResponseModel(unit.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<ModelUnitOfMeasure>> ConvertVolumeAsync(
   CoreEnums.ConsumptionType consumptionType,
   CoreEnums.MeasurementType measurementType,
   ModelUnitOfMeasure currentVolume,
   string toLitreOrGallon)
        {
            // Writes back into the caller's object, so after the call currentVolume.Value stays
            // trimmed and upper-cased. A null Value or null target throws here, before any request
            // is sent.
            currentVolume.Value = currentVolume.Value.Trim().ToUpper();
            toLitreOrGallon = toLitreOrGallon.Trim().ToUpper();

            //if same, don't bother
            if (currentVolume.Value.Equals(toLitreOrGallon))
            {
                // Returns the same currentVolume instance, already normalized, with no server
                // call.
                return new TalsaTixHttpResponseModel<ModelUnitOfMeasure>(currentVolume);
            }

            // currentVolume.Unit is sent exactly as given; only Value and the target string were
            // normalized.
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "consumptionType", ((byte)consumptionType).ToString() },
                { "measurementType", ((byte)measurementType).ToString() },
                { "currentValue", currentVolume.Value },
                //from (unit that was used previously)
                { "currentUnitType", currentVolume.Unit },
                //to (unit that needs to be converted to in the other app)
                { "toUnitType", toLitreOrGallon }
            };

            var result = await this.SubmitWebRequestAsync<DtoUnitOfMeasure>(
                FleetWebApiRoutes.UtilityRoutes.GetConvertedVolumeRoute,
                this.Parameters,
                dictionaryParams);

            // The server's DtoUnitOfMeasure is mapped to ModelUnitOfMeasure before wrapping.
            return result.ToResponseModel(result.ResponseData.ToModel());
        }

        /// <summary>
        /// Sends the key as a query parameter to the ping route and returns the server's string
        /// reply as it is.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> PingServerAsync(string secretKey)
        {
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "secretKey", secretKey }
            };

            var response = await this.SubmitWebRequestAsync<string>(
                FleetWebApiRoutes.UtilityRoutes.PingServerRoute,
                this.Parameters,
                dictionaryParams);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> InvalidateCacheAsync(ModelInvalidate options)
        {
            // This is the only method that sends a body instead of query parameters: the converted
            // options are wrapped in DtoReqGenericSave, and the dto is passed before Parameters to
            // select the body-carrying overload.
            var dto = new DtoReqGenericSave<DtoInvalidate>
            {
                Dto = options.ToDto()
            };

            var response = await this.SubmitWebRequestAsync<string>(
                FleetWebApiRoutes.UtilityRoutes.InvalidateCacheRoute,
                dto,
                this.Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        /// <summary>
        /// Same shape as the ping call, but aimed at the version route.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> GetServerVersionAsync(string secretKey)
        {
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "secretKey", secretKey }
            };

            var response = await this.SubmitWebRequestAsync<string>(
                FleetWebApiRoutes.UtilityRoutes.GetServerVersionRoute,
                this.Parameters,
                dictionaryParams);

            return response.ToResponseModel(response.ResponseData);
        }

        /// <summary>
        /// The key goes to the server-settings route, and the DtoServerSettings reply is mapped to
        /// ModelServerSettings.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelServerSettings>> GetServerSettingsAsync(string secretKey)
        {
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "secretKey", secretKey }
            };

            var response = await this.SubmitWebRequestAsync<DtoServerSettings>(
                FleetWebApiRoutes.UtilityRoutes.GetServerSettingsRoute,
                this.Parameters,
                dictionaryParams);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        /// <summary>
        /// The key goes to the app-settings route, and the DtoAppSettings reply is mapped to
        /// ModelAppSettings before wrapping.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAppSettings>> GetAppSettingsAsync(string secretKey)
        {
            var dictionaryParams = new Dictionary<string, string>()
            {
                { "secretKey", secretKey }
            };

            var response = await this.SubmitWebRequestAsync<DtoAppSettings>(
                FleetWebApiRoutes.UtilityRoutes.GetAppSettingsRoute,
                this.Parameters,
                dictionaryParams);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }
    }
}
