/*
 * Declares the internal contract for reading reference lists from the fleet web API. It extends
 * ITalsaTixMobileHttpClient and adds fourteen parameterless async reads: twelve return a List of
 * some model and two return a single model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    /// <summary>
    /// Lookup lists the app reads to fill pickers and regional settings. Every call wraps its
    /// payload in ITalsaTixHttpResponseModel, so callers check that wrapper before they use the
    /// data.
    /// </summary>
    internal interface ITalsaTixFleetApiSelectionsClient :
        ITalsaTixMobileHttpClient {
        Task<ITalsaTixHttpResponseModel<List<ModelCountry>>> GetCountryCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelAssetType>>> GetAssetTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelFuelType>>> GetFuelTypeCollectionAsync();

        /// <summary>
        /// Despite its name, this returns one ModelAssetIconAndColor rather than a List, so callers
        /// read a single object from the response wrapper.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelAssetIconAndColor>> GetAssetIconAndColorCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelMeasurementUnitType>>> GetMeasurementUnitTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelConsumptionUnitType>>> GetConsumptionUnitTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryDisplayFormat>>> GetCountryDisplayFormatCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryLanguage>>> GetCountryLanguageCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryTimeZone>>> GetCountryTimeZoneCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelLocationColour>>> GetLocationColourCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelLocationShapeType>>> GetLocationShapeTypeCollectionAsync();

        /// <summary>
        /// Cost types come back as the generic ModelBasicSelectionItem instead of a dedicated model
        /// like the other lists here.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelBasicSelectionItem>>> GetCostTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCurrencyTypeItem>>> GetCurrencyTypeCollectionAsync();

        /// <summary>
        /// Returns a single ModelRegionalSettings rather than a list. None of the reads in this
        /// interface take a parameter, so none of them can be narrowed to one country by the
        /// caller.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelRegionalSettings>> GetAllRegionalSettingsSelectionsAsync();
    }
}
