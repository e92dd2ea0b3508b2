/*
 * Declares the internal utility contract over ITalsaTixMobileHttpClient. It covers unit lookup and
 * volume conversion driven by CoreEnums values, four server queries that each take a string key,
 * and a cache invalidation call that takes a ModelInvalidate.
 */
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    internal interface ITalsaTixFleetApiUtilityClient :
        ITalsaTixMobileHttpClient {
        Task<ITalsaTixHttpResponseModel<string>> GetUserConversionUnitAsync(CoreEnums.UnitType unitType,
                                                                        CoreEnums.ConsumptionType consumptionType,
                                                                        CoreEnums.MeasurementType measurementType);

        /// <summary>
        /// The target unit is given as the string toLitreOrGallon rather than an enum, so the
        /// compiler does not check its value. The converted value comes back as a
        /// ModelUnitOfMeasure.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelUnitOfMeasure>> ConvertVolumeAsync(CoreEnums.ConsumptionType consumptionType,
                                                                           CoreEnums.MeasurementType measurementType,
                                                                           ModelUnitOfMeasure currentVolume,
                                                                           string toLitreOrGallon);

        Task<ITalsaTixHttpResponseModel<string>> PingServerAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<string>> GetServerVersionAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<ModelServerSettings>> GetServerSettingsAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<ModelAppSettings>> GetAppSettingsAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<string>> InvalidateCacheAsync(ModelInvalidate invalidateOptions);
    }
}
