/*
 * Wraps the fleet service's reminder endpoints as typed async calls. Each method follows one path:
 * it packs its arguments into a generic request object and passes that to SubmitWebRequestAsync,
 * together with a route from FleetWebApiRoutes.ReminderRoutes and the inherited Parameters. The
 * reply is then turned into a response model by ToResponseModel. Read calls map the returned
 * transfer objects to client models through ReminderConverters, while save and delete calls hand
 * back the server's string payload unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiReminderClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiReminderClient
    {
        /// <summary>
        /// Hands the instance URL and parameters straight to the base class, and every request in
        /// this class reuses that same Parameters object.
        /// </summary>
        public TalsaTixFleetApiReminderClient(string instanceUrl,ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl,parameters)
        {
        }

        /// <summary>
        /// The only filter sent is the category, cast to byte and placed in ExtraEnum. No IdList is
        /// set on this request.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelReminderClassification>>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(CoreEnums.ReminderClassificationCategory category)
        {
            var p = new DtoReqGenericGetCollectionById
            {
                ExtraEnum = (byte)category
            };

            // ResponseData goes to the collection converter without any check, whatever the
            // outcome of the request.
            var response =
                await SubmitWebRequestAsync<List<DtoReminderClassification>>(
                    FleetWebApiRoutes.ReminderRoutes
                        .GetReminderClassificationCollectionByOrgIdAndCategoryRoute, p, this.Parameters);
            return response.ToResponseModel(ReminderConverters.ToModelCollection(response.ResponseData));
        }

        /// <summary>
        /// A null site list is replaced by a new empty list, so the request always carries a
        /// non-null IdList.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelReminderDetail>>> GetReminderCollectionByOrgIdAsync(List<long> selectedSiteIds)
        {
            var p = new DtoReqGenericGetCollectionById
            {
                IdList = selectedSiteIds ?? new List<long>()
            };

            var response =
                await SubmitWebRequestAsync<List<DtoReminderDetail>>(FleetWebApiRoutes.ReminderRoutes
                    .GetReminderCollectionByOrgIdRoute, p, this.Parameters);

            return response.ToResponseModel(ReminderConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<ModelReminderDetail>> GetReminderDetailsByIdAsync(long reminderId)
        {
            var p = new DtoReqGenericGetById
            {
                Id = reminderId
            };

            var response =
                await SubmitWebRequestAsync<DtoReminderDetail>(FleetWebApiRoutes.ReminderRoutes
                    .GetReminderDetailsByIdRoute, p, this.Parameters);
            // The single-item converter receives ResponseData as returned, with no success check
            // before conversion.
            return response.ToResponseModel(ReminderConverters.ToModel(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderAsync(ModelReminderDetail model)
        {
            // The client model is converted to its transfer form before sending, and the string
            // reply comes back without conversion.
            var p = new DtoReqGenericSave<DtoReminderDetail>
            {
                Dto = ReminderConverters.ToDto(model)
            };

            var response =
                await SubmitWebRequestAsync<string>(FleetWebApiRoutes.ReminderRoutes.SaveReminderRoute, p, this.Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderClassificationAsync(ModelReminderClassification model)
        {
            var p = new DtoReqGenericSave<DtoReminderClassification>
            {
                Dto = ReminderConverters.ToDto(model)
            };

            var response =
                await SubmitWebRequestAsync<string>(FleetWebApiRoutes.ReminderRoutes.SaveReminderClassificationRoute, p, this.Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderRecipientCollectionAsync(long reminderId, List<ModelReminderRecipient> modelCollection)
        {
            // The reminder id is handed to the converter along with the recipient list, so both
            // travel inside one transfer object rather than as separate request fields.
            var p = new DtoReqGenericSave<DtoReminderRecipientCollection>
            {
                Dto = ReminderConverters.ToDto(modelCollection,reminderId)
            };

            var response =
                await SubmitWebRequestAsync<string>(
                    FleetWebApiRoutes.ReminderRoutes.SaveReminderRecipientCollectionRoute, p, this.Parameters);

            return response.ToResponseModel(response.ResponseData);
        }
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteReminderAsync(long reminderId)
        {
            // Delete uses its own request type holding only the id, and like the save calls it
            // returns the server's string as is.
            var p = new DtoReqGenericDeleteById
            {
                Id = reminderId
            };

            var response =
                await SubmitWebRequestAsync<string>(FleetWebApiRoutes.ReminderRoutes.DeleteReminderRoute, p, this.Parameters);

            return response.ToResponseModel(response.ResponseData);
        }
    }
}
