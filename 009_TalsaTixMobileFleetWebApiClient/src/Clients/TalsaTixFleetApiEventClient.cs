/*
 * Reads event data from the fleet web API: a list of events, and a list of event items linked to a
 * trip. Both methods submit a request DTO to an event route through the base client, passing true
 * and an empty list of the expected DTO type. They then convert the reply into a model collection
 * inside a response model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Event;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiEventClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiEventClient
    {
        public TalsaTixFleetApiEventClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) 
            : base(instanceUrl, parameters) { }

        public async Task<ITalsaTixHttpResponseModel<List<ModelEvent>>> GetEventCollectionByOrgIdAsync()
        {
            // No field of this request is set, so no organisation id is sent with the call,
            // despite the method name.
            var p = new DtoReqGenericGetCollectionById();
            var resp = await SubmitWebRequestAsync<List<DtoEvent>>(FleetWebApiRoutes.EventRoutes.GetEventCollectionByOrgIdRoute, 
                p, Parameters, true, new List<DtoEvent>());

            return resp.ToResponseModel(resp.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelEventItem>>> GetEventItemCollectionByTripIdAsync(IEnumerable<long> eventIds, long tripId, int viewMode, long? subTripId, bool hasEndDate)
        {
            // A null eventIds becomes an empty list. ToList enumerates the sequence once, here, so
            // a lazy query is evaluated before the request is built rather than later. The other
            // trip details, including the nullable subTripId, are copied unchanged.
            var p = new DtoReqEventGetEventListByTripInfo()
            {
                EventIds = (eventIds ?? new List<long>()).ToList(),
                TripId = tripId,
                ViewMode = viewMode,
                SubTripId = subTripId,
                HasEndDate = hasEndDate
            };

            var resp = await SubmitWebRequestAsync<List<DtoEventItem>>(FleetWebApiRoutes.EventRoutes.GetEventItemCollectionByTripInfoRoute, 
                p, Parameters, true, new List<DtoEventItem>());

            return resp.ToResponseModel(resp.ResponseData.ToModelCollection());
        }
    }
}
