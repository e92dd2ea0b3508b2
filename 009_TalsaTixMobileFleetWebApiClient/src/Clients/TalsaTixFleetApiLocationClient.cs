using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Position;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    /// <summary>
    /// The  fleet web api location client.
    /// </summary>
    internal class TalsaTixFleetApiLocationClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiLocationClient {
        /// <summary>
        /// Initializes a new instance of the <see cref="TalsaTixFleetApiLocationClient"/> class.
        /// </summary>
        /// <param name="instanceUrl">
        /// The instance url.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        public TalsaTixFleetApiLocationClient(string instanceUrl,
            ITalsaTixMobileWebApiParameters parameters) :
            base(instanceUrl, parameters) {
        }

        #region Location type methods

        /// <summary>
        /// Gets an asynchronous result for a request on the Mobile Web Api for location types for an authenticated organisation.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithStringId>>> GetLocationTypeCollectionByOrgIdAsync() {
            DtoReqGenericGetCollectionById p = new DtoReqGenericGetCollectionById();

            // Passing true with an empty list gives ResponseData a value to fall back on, so the
            // conversion below can run on an empty collection when no items come back.
            ITalsaTixHttpMobileResponse<List<DtoGenericItemWithStringId>> response =
                await this
                    .SubmitWebRequestAsync<List<DtoGenericItemWithStringId>>(
                        FleetWebApiRoutes.LocationRoutes.GetLocationTypeCollectionByOrgIdRoute, p, this.Parameters, true,
                        new List<DtoGenericItemWithStringId>());

            // Both type arguments are written out here, while the other calls leave the compiler
            // to infer them.
            return response.ToResponseModel<List<DtoGenericItemWithStringId>, List<ModelGenericItemWithStringId>>(
                response.ResponseData.ToModelCollection(), false);
        }

        /// <summary>
        /// Save an asynchronous result for a request on the Mobile Web Api for a location type.
        /// </summary>
        /// <param name="location">
        /// The location.
        /// </param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveLocationTypeAsync(ModelGenericItemWithStringId location) {
            DtoGenericItemWithStringId item = location.ToDto();
            // Location types are keyed by a string, so the id goes in IdString; Id is left at its
            // default.
            DtoReqGenericSave<DtoGenericItemWithStringId> p = new DtoReqGenericSave<DtoGenericItemWithStringId> {
                IdString = location.Id,
                Dto = item,
            };

            // No fallback value is passed, so ResponseData may be null; it is passed on as it is.
            ITalsaTixHttpMobileResponse<string> response = await this
                .SubmitWebRequestAsync<string>(FleetWebApiRoutes.LocationRoutes.SaveLocationTypeRoute, p,
                    this.Parameters, false, null);

            return response.ToResponseModel(response.ResponseData, false);
        }
        #endregion

        /// <summary>
        /// The get location by id async.
        /// </summary>
        /// <param name="locationId">
        /// The location id.
        /// </param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<ModelLocationDetail>> GetLocationByIdAsync(long locationId) {
            // The location id is the only field the request sets.
            DtoReqGenericGetById p = new DtoReqGenericGetById { Id = locationId };

            // No fallback is given here, so ToModel runs on whatever ResponseData holds, null
            // included, when the lookup returns nothing.
            ITalsaTixHttpMobileResponse<DtoLocationDetail> response = await this
                .SubmitWebRequestAsync<DtoLocationDetail>(FleetWebApiRoutes.LocationRoutes.GetLocationByIdRoute, p,
                    this.Parameters, false, null);

            return response.ToResponseModel(response.ResponseData.ToModel(), false);
        }

        /// <summary>
        /// The get location collection async.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationDetail>>> GetLocationCollectionByOrgIdAsync() {
            // The request sets no id; the organisation is not taken from any argument here.
            DtoReqGenericGetCollectionById p = new DtoReqGenericGetCollectionById();

            // An empty list is supplied as the fallback value so ToModelCollection always has a
            // list to convert.
            ITalsaTixHttpMobileResponse<List<DtoLocationDetail>> response =
                await this
                    .SubmitWebRequestAsync<List<DtoLocationDetail>>(FleetWebApiRoutes.LocationRoutes.GetLocationCollectionByOrgIdRoute,
                        p, this.Parameters, true, new List<DtoLocationDetail>());

            return response.ToResponseModel(response.ResponseData.ToModelCollection(), false);
        }

        /// <summary>
        /// The get location summary collection async.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithLongId>>> GetLocationSummaryCollectionByOrgIdAsync() {
            DtoReqGenericGetCollectionById p = new DtoReqGenericGetCollectionById();

            // The summary items carry long ids, unlike location types, which use string ids.
            ITalsaTixHttpMobileResponse<List<DtoGenericItemWithLongId>> response =
                await this
                    .SubmitWebRequestAsync<List<DtoGenericItemWithLongId>>(FleetWebApiRoutes.LocationRoutes.GetLocationSummaryCollectionByOrgIdRoute,
                        p, this.Parameters, true, new List<DtoGenericItemWithLongId>());

            return response.ToResponseModel(response.ResponseData.ToModelCollection(), false);
        }

        /// <summary>
        /// Save an asynchronous result for a request on the Mobile Web Api a Location.
        /// </summary>
        /// <param name="location">
        /// The location.
        /// </param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveLocationAsync(ModelLocationDetail location) {
            // The whole detail model is converted and sent as the Dto, alongside its id.
            DtoLocationDetail item = location.ToDto();
            // Locations are keyed by a long, so the id goes in Id and IdString is not set; a new
            // location sends whatever Id the model holds.
            DtoReqGenericSave<DtoLocationDetail> p = new DtoReqGenericSave<DtoLocationDetail> {
                Id = location.Id,
                Dto = item,
            };

            ITalsaTixHttpMobileResponse<string> response = await this
                .SubmitWebRequestAsync<string>(FleetWebApiRoutes.LocationRoutes.SaveLocationRoute, p, this.Parameters,
                    false, null);

            return response.ToResponseModel(response.ResponseData, false);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteLocationAsync(long locationId) {
            // The delete request carries only the id; the response body is a string returned
            // unchanged.
            DtoReqGenericDeleteById p = new DtoReqGenericDeleteById { Id = locationId };

            ITalsaTixHttpMobileResponse<string> response = await this
                .SubmitWebRequestAsync<string>(FleetWebApiRoutes.LocationRoutes.DeleteLocationRoute, p, this.Parameters,
                    false, null);

            return response.ToResponseModel(response.ResponseData, false);
        }

        /// <summary>
        /// Get an address for the coordinates supplied from a Geo location API call.
        /// </summary>
        /// <param name="latitude">The latitude value.</param>
        /// <param name="longitude">The longitude value.</param>
        /// <returns>A task that represents the asynchronous operation which returns the address formatted as a model.</returns>
        public async Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetAddressByLocationCoordinatesAsync(double latitude, double longitude) {
            DtoReqLocationAndAddress p = new DtoReqLocationAndAddress();
            // The request carries one point, so the response is read as a list and never as a
            // single object.
            p.Locations.Add(new DtoLatitudeLongitude(latitude, longitude));

            ITalsaTixHttpMobileResponse<List<DtoLatitudeLongitude>> response = await this.SubmitWebRequestAsync<List<DtoLatitudeLongitude>>(FleetWebApiRoutes.LocationRoutes.GetAddressByLocationCoordinatesRoute, p, this.Parameters, true, new List<DtoLatitudeLongitude>());

            // There will only ever be one position
            if (response.ResponseData.Count > 0) {
                // Only the first entry is converted; any further entries in the response are
                // dropped.
                return response.ToResponseModel(response.ResponseData[0].ToModel(), false);
            }

            // Nothing came back for the point, so an empty coordinate model is returned with the
            // final flag set to true; collection calls that came back empty still pass false.
            return response.ToResponseModel(new ModelLatitudeLongitude(), true);
        }

        /// <summary>
        /// Get the latitude and longitude value for the supplied address from a Geo location API call.
        /// </summary>
        /// <param name="address">The full postal address.</param>
        /// <returns>A task that represents the asynchronous operation which returns the latitude and longitude value formatted as a model.</returns>
        public async Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetLocationCoordinatesByAddressAsync(string address) {
            DtoReqLocationAndAddress p = new DtoReqLocationAndAddress();
            // The address is passed as given; an empty or null string is still added and sent.
            p.Addresses.Add(address);

            // Uses the address-to-coordinates route, carrying an address in Addresses instead of a
            // point in Locations.
            ITalsaTixHttpMobileResponse<List<DtoLatitudeLongitude>> response = await this.SubmitWebRequestAsync<List<DtoLatitudeLongitude>>(FleetWebApiRoutes.LocationRoutes.GetLocationCoordinatesByAddressRoute, p, this.Parameters, true, new List<DtoLatitudeLongitude>());

            // There will only ever be one position
            if (response.ResponseData.Count > 0) {
                // Only the first match is kept, because the request holds a single address.
                return response.ToResponseModel(response.ResponseData[0].ToModel(), false);
            }

            // No match for the address gives an empty model flagged true, the same result as an
            // unmatched coordinate pair.
            return response.ToResponseModel(new ModelLatitudeLongitude(), true);
        }
    }
}
