/*
 * Wraps the fleet notification endpoints as typed async calls that exchange client models for wire
 * DTOs. Each method follows the same path: it converts any input model with
 * NotificationConverters, wraps it in a generic request envelope, and sends it with the inherited
 * SubmitWebRequestAsync to a route from FleetWebApiRoutes.NotificationRoutes. Every call also
 * passes the Parameters held by the base class. The DTO payload that comes back is converted to a
 * model where a converter exists, and the HTTP outcome is folded in with ToResponseModel. No state
 * is kept between calls, so the methods can be called in any order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;

#endregion

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiNotificationClient: TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiNotificationClient
    {
        #region Constructors

        /// <summary>
        /// All setup is done by the base constructor; the instance URL and parameters given here
        /// serve every request this client sends.
        /// </summary>
        public TalsaTixFleetApiNotificationClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
            
        }

        #endregion

        #region Public methods for ITalsaTixFleetApiNotificationClient interface

        public async Task<ITalsaTixHttpResponseModel<ModelNotificationRule>> SaveNotificationRuleAsync(ModelNotificationRule model)
        {
            // The rule's id goes on the envelope as a long, apart from the DTO body, so the route
            // gets both the identifier and the converted rule.
            var dtoReq = new DtoReqGenericSave<DtoNotificationRule>()
            {
                Id = model.NotificationId.ToLong(),
                Dto = NotificationConverters.ToDto(model)
            };

            // The response is typed to one DtoNotificationRule, which is converted back so the
            // caller sees the rule as the server returned it.
            var response = await SubmitWebRequestAsync<DtoNotificationRule>(FleetWebApiRoutes.NotificationRoutes.SaveNotificationRuleRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToModel(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelNotificationRule>>> GetNotificationRuleCollectionByOrgAndUserIdAsync()
        {
            // The request envelope is sent with no fields set, so the route gets no explicit id
            // from this object.
            var dtoReq = new DtoReqGenericGetCollectionById();
            // The variable is declared with the full response type, and the DTO type argument is
            // inferred from the trailing empty list. The true flag and that list are passed on to
            // the base method unchanged.
            ITalsaTixHttpMobileResponse<List<DtoNotificationRule>> response = await SubmitWebRequestAsync(FleetWebApiRoutes.NotificationRoutes.GetNotificationRuleCollectionByOrgAndUserIdRoute, dtoReq, Parameters, true, new List<DtoNotificationRule>());
            return response.ToResponseModel(NotificationConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionByUserIdAsync(bool markAsListed)
        {
            // The caller's markAsListed flag goes in the envelope's generic ExtraBoolean slot; no
            // field on this request is named after it.
            var dtoReq = new DtoReqGenericGetBySession
            {
                ExtraBoolean = markAsListed
            };

            var response = await SubmitWebRequestAsync<List<DtoNotification>>(FleetWebApiRoutes.NotificationRoutes.GetNotificationCollectionByUserIdRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime)
        {
            // Unlike the listing call, ExtraBoolean is always true here. The caller's lastDateTime
            // is passed as given, null included.
            var dtoReq = new DtoReqGenericGetBySession
            {
                ExtraBoolean = true,
                ExtraDateTime = lastDateTime
            };

            var response = await SubmitWebRequestAsync<List<DtoNotification>>(FleetWebApiRoutes.NotificationRoutes.GetNotificationCollectionOnDemandByUserIdRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<ModelNotificationDebugResponse>> DebugGetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime, int debugLevel)
        {
            // This builds the same request as the on-demand call and adds DebugLevel. The result
            // is one debug response DTO, which ToDebugModelCollection turns into a
            // ModelNotificationDebugResponse rather than a list.
            var dtoReq = new DtoReqGenericGetBySession
            {
                ExtraBoolean = true,
                ExtraDateTime = lastDateTime,
                DebugLevel = debugLevel
            };

            var response = await SubmitWebRequestAsync<DtoNotificationDebugResponse>(FleetWebApiRoutes.NotificationRoutes.DebugGetNotificationCollectionOnDemandByUserIdRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToDebugModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelNotificationEventItem>>> GetNotificationEventItemCollectionByIdAsync(ModelNotificationId model)
        {
            // The id model is converted to DtoNotificationId and posted as the body; the reply is
            // a list of event items for that id.
            var dtoReq = new DtoReqGenericObjectPost<DtoNotificationId>()
            {
                Dto = NotificationConverters.ToDto(model)
            };

            var response = await SubmitWebRequestAsync<List<DtoNotificationEventItem>>(FleetWebApiRoutes.NotificationRoutes.GetNotificationEventItemCollectionByIdRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToModelCollection(response.ResponseData));
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationRulesAsync(ModelNotificationDelete model)
        {
            // Rule deletion and notification deletion build the same DtoNotificationDelete
            // envelope and differ only in route. The string reply is returned as it came, with no
            // converter.
            var dtoReq = new DtoReqGenericObjectPost<DtoNotificationDelete>()
            {
                Dto = NotificationConverters.ToDto(model)
            };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.NotificationRoutes.DeleteNotificationRuleCollectionRoute, dtoReq, Parameters);
            return response.ToResponseModel(response.ResponseData);

        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationsAsync(ModelNotificationDelete model)
        {
            // Same payload as DeleteNotificationRulesAsync, but sent to the route that deletes
            // notifications rather than rules.
            var dtoReq = new DtoReqGenericObjectPost<DtoNotificationDelete>()
            {
                Dto = NotificationConverters.ToDto(model)
            };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.NotificationRoutes.DeleteNotificationCollectionRoute, dtoReq, Parameters);
            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateNotificationsAsync(ModelNotificationUpdate model)
        {
            // Uses the save envelope but sets no Id, so the affected notifications are named only
            // inside the converted update DTO. The string reply is passed through unchanged.
            var dtoReq = new DtoReqGenericSave<DtoNotificationUpdate>()
            {
                Dto = NotificationConverters.ToDto(model)
            };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.NotificationRoutes.UpdateNotificationCollectionRoute, dtoReq, Parameters);
            return response.ToResponseModel(response.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<ModelNotificationBadgeCount>> GetNotificationBadgeCountAsync()
        {
            // Sent with no fields set, since the route needs no input from this object beyond the
            // shared Parameters.
            var dtoReq = new DtoReqGenericGetBySession();

            var response = await SubmitWebRequestAsync<DtoNotificationBadgeCount>(FleetWebApiRoutes.NotificationRoutes.GetNotificationBadgeCountByUserIdRoute, dtoReq, Parameters);
            return response.ToResponseModel(NotificationConverters.ToModel(response.ResponseData));
        }

        #endregion
    }
}
