/*
 * Declares two event queries: the event list, which takes no arguments, and the event items for
 * one trip.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiEventClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<List<ModelEvent>>> GetEventCollectionByOrgIdAsync();

        /// <summary>
        /// The subTripId parameter is nullable, so a caller may leave it out. The eventIds can be
        /// any IEnumerable&lt;long&gt;.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelEventItem>>> GetEventItemCollectionByTripIdAsync(
            IEnumerable<long> eventIds,
            long tripId,
            int viewMode,
            long? subTripId,
            bool hasEndDate
        );
    }
}
