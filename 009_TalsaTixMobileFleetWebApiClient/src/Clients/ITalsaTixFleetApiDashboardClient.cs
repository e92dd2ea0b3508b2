/*
 * Declares the dashboard queries for driving events, trip distance and trip duration. Each area
 * has a summary call, a detail call and an export call. All of them take the same entity type,
 * selected date type and site id list. The detail calls then add either an event type id or a day
 * range. Every result is a dedicated collection model wrapped in ITalsaTixHttpResponseModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiDashboardClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// The summary, detail and export calls all share this three-argument filter of entityType,
        /// dateType and selectedSiteIdCollection. A caller can build the filter once and reuse it
        /// when moving from a summary to its detail or export.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeCollection>> GetDrivingEventCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        /// <summary>
        /// Unlike the trip detail calls, the driving event detail is keyed by eventTypeId, which
        /// comes before the shared filter arguments rather than after them.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeDetailCollection>> GetDrivingEventDetailsCollectionByIdAsync(
            long eventTypeId,
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        /// <summary>
        /// Export calls return distinct export collection models rather than the summary or detail
        /// types, so their results are not interchangeable.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventExportCollection>> GetDrivingEventExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceCollection>> GetTripDistanceCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        /// <summary>
        /// The trip detail calls narrow the shared filter with dayStart and dayEnd as
        /// ModelZonedDateTime values instead of taking an id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceDetailCollection>> GetTripDistanceDetailsCollectionByIdAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection,
            ModelZonedDateTime dayStart,
            ModelZonedDateTime dayEnd
        );

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationCollection>> GetTripDurationCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        /// <summary>
        /// This takes the same arguments in the same order as the distance detail call above.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationDetailCollection>> GetTriDurationDetailsCollectionByIdAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection,
            ModelZonedDateTime dayStart,
            ModelZonedDateTime dayEnd
        );

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceExportCollection>> GetTripDistanceExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationExportCollection>> GetTripDurationExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType,
            List<long> selectedSiteIdCollection
        );
    }
}
