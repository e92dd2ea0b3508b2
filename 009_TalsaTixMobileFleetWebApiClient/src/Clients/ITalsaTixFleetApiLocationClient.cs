/*
 * Declares location type and location management, plus conversion between addresses and
 * coordinates. Location types use string ids through ModelGenericItemWithStringId. Location
 * summaries use long ids through ModelGenericItemWithLongId.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiLocationClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// Location types are identified by strings, unlike locations, which use long ids.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithStringId>>> GetLocationTypeCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> SaveLocationTypeAsync(ModelGenericItemWithStringId location);

        Task<ITalsaTixHttpResponseModel<ModelLocationDetail>> GetLocationByIdAsync(long locationId);

        Task<ITalsaTixHttpResponseModel<List<ModelLocationDetail>>> GetLocationCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithLongId>>> GetLocationSummaryCollectionByOrgIdAsync();

        /// <summary>
        /// Saves take the full ModelLocationDetail that GetLocationByIdAsync returns.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveLocationAsync(ModelLocationDetail location);

        Task<ITalsaTixHttpResponseModel<string>> DeleteLocationAsync(long locationId);

        /// <summary>
        /// Both directions of lookup return the same ModelLatitudeLongitude type, whether the input
        /// is a coordinate pair or an address string.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetAddressByLocationCoordinatesAsync(
            double latitude,
            double longitude
        );

        /// <summary>
        /// The address is passed as a single free-form string rather than as structured fields.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetLocationCoordinatesByAddressAsync(
            string address
        );
    }
}
