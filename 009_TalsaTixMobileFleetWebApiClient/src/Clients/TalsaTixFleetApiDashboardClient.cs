/*
 * Fetches dashboard figures for driving events, trip distance and trip duration, each as a
 * summary, a detail and an export collection. Every method follows the same path. If no site ids
 * are given, it returns an empty result without a network call. Otherwise it fills a
 * DtoReqDashboardGetCollection with the sites, the selected date type and the entity type, and
 * sends it to that method's route through the inherited SubmitWebRequestAsync. It then converts
 * the DTO with ToModelCollection and wraps it with HttpResponseConverters, using only the
 * inherited Parameters as state.
 */
namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
    using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Core.WebApi.Shared.Http;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
    using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Dashboard;
    using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
    using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
    using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;

    using ReqDtoEntityType = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.EntityType;
    using ReqDtoSelectedDateType = TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums.SelectedDateType;

    internal class TalsaTixFleetApiDashboardClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiDashboardClient
    {
        /// <summary>
        /// Hands the instance URL and parameters to the base client; no fields are added here.
        /// </summary>
        public TalsaTixFleetApiDashboardClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters)
            : base(instanceUrl, parameters)
        {
        }


        #region DrivingEvent
        /// <summary>
        /// Summary of driving events by type for the chosen sites, date type and entity type.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeCollection>> GetDrivingEventCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            // A null or empty site list yields a response whose Data is an empty collection, and
            // no request is sent. For example, passing new List<long>() returns at once. Only Data
            // is set on that response model. The same guard opens every method in this class.
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeCollection> { Data = new ModelDashboardDrivingEventTypeCollection() };
            }

            // No event type id or dates are set here, so only the three filters reach the summary
            // route.
            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            // The trailing true and the new empty DTO are passed through to the base method as
            // given; two methods in this class call the three-argument form instead.
            ITalsaTixHttpMobileResponse<DtoDashboardDrivingEventTypeCollection> response = await this.SubmitWebRequestAsync<DtoDashboardDrivingEventTypeCollection>(FleetWebApiRoutes.DashboardRoutes.GetDrivingEventCollectionRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardDrivingEventTypeCollection());
            // ToModelCollection is applied to ResponseData before the converter runs, so
            // conversion happens regardless of the response status. The converter then pairs the
            // raw response with the converted collection.
            return HttpResponseConverters.ToResponseModel<DtoDashboardDrivingEventTypeCollection, ModelDashboardDrivingEventTypeCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Detail rows for one driving event type, picked by eventTypeId on top of the same site,
        /// date type and entity filters.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeDetailCollection>> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeDetailCollection> { Data = new ModelDashboardDrivingEventTypeDetailCollection() };
            }

            // Apart from the route, EventTypeId is the only thing that separates this request from
            // the summary one.
            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType, EventTypeId = eventTypeId };
            ITalsaTixHttpMobileResponse<DtoDashboardDrivingEventTypeDetailCollection> response = await this.SubmitWebRequestAsync<DtoDashboardDrivingEventTypeDetailCollection>(FleetWebApiRoutes.DashboardRoutes.GetDrivingEventDetailsCollectionByIdRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardDrivingEventTypeDetailCollection());
            return HttpResponseConverters.ToResponseModel<DtoDashboardDrivingEventTypeDetailCollection, ModelDashboardDrivingEventTypeDetailCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Export rows for driving events. The request carries the same three filters as the
        /// summary call and differs only in route and result types.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventExportCollection>> GetDrivingEventExportCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardDrivingEventExportCollection> { Data = new ModelDashboardDrivingEventExportCollection() };
            }

            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            // The export result has its own DTO and model pair, so it is converted with the
            // ToModelCollection for that DTO type.
            ITalsaTixHttpMobileResponse<DtoDashboardDrivingEventExportCollection> response = await this.SubmitWebRequestAsync<DtoDashboardDrivingEventExportCollection>(FleetWebApiRoutes.DashboardRoutes.GetDrivingEventExportCollectionRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardDrivingEventExportCollection());
            return HttpResponseConverters.ToResponseModel<DtoDashboardDrivingEventExportCollection, ModelDashboardDrivingEventExportCollection>(response, response.ResponseData.ToModelCollection());
        }
        #endregion

        #region tripDistance
        /// <summary>
        /// Summary of trip distance for the chosen sites, date type and entity type, built the same
        /// way as the driving event summary.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceCollection>> GetTripDistanceCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDistanceCollection> { Data = new ModelDashboardTripDistanceCollection() };
            }

            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            ITalsaTixHttpMobileResponse<DtoDashboardTripDistanceCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDistanceCollection>(FleetWebApiRoutes.DashboardRoutes.GetTripDistanceCollectionRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardTripDistanceCollection());
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDistanceCollection, ModelDashboardTripDistanceCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Takes no id parameter. The detail request is narrowed by dayStart and dayEnd instead,
        /// each converted with ToDto into StartDate and EndDate.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceDetailCollection>> GetTripDistanceDetailsCollectionByIdAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDistanceDetailCollection> { Data = new ModelDashboardTripDistanceDetailCollection() };
            }

            // Both dates are converted while the request is built, after the site guard. An empty
            // site list therefore returns before either date is touched.
            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType, StartDate = dayStart.ToDto(), EndDate = dayEnd.ToDto() };
            // Uses the three-argument SubmitWebRequestAsync, without the true flag and fresh DTO
            // that most other calls pass.
            ITalsaTixHttpMobileResponse<DtoDashboardTripDistanceDetailCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDistanceDetailCollection>(FleetWebApiRoutes.DashboardRoutes.GetTripDistanceDetailsCollectionByIdRoute, dtoRequestModel, this.Parameters);
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDistanceDetailCollection, ModelDashboardTripDistanceDetailCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Export rows for trip distance with the summary filters; like the other export calls, it
        /// adds no dates or event type.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceExportCollection>> GetTripDistanceExportCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDistanceExportCollection> { Data = new ModelDashboardTripDistanceExportCollection() };
            }

            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            ITalsaTixHttpMobileResponse<DtoDashboardTripDistanceExportCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDistanceExportCollection>(FleetWebApiRoutes.DashboardRoutes.GetTripDistanceExportCollectionRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardTripDistanceExportCollection());
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDistanceExportCollection, ModelDashboardTripDistanceExportCollection>(response, response.ResponseData.ToModelCollection());
        }
        #endregion

        #region TripDuration
        /// <summary>
        /// Summary of trip duration, with the same request shape as the other summaries.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationCollection>> GetTripDurationCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDurationCollection> { Data = new ModelDashboardTripDurationCollection() };
            }

            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            // Like the trip distance details call, this one uses the three-argument
            // SubmitWebRequestAsync.
            ITalsaTixHttpMobileResponse<DtoDashboardTripDurationCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDurationCollection>(FleetWebApiRoutes.DashboardRoutes.GetTripDurationCollectionRoute, dtoRequestModel, this.Parameters);
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDurationCollection, ModelDashboardTripDurationCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Detail rows for trip duration over the range dayStart to dayEnd. It mirrors the trip
        /// distance details call but goes to GetTriDurationDetailsCollectionByIdRoute and uses the
        /// five-argument submit.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationDetailCollection>> GetTriDurationDetailsCollectionByIdAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDurationDetailCollection> { Data = new ModelDashboardTripDurationDetailCollection() };
            }

            // Same request fields as the trip distance details call: sites, date type, entity type
            // and the two converted dates.
            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType, StartDate = dayStart.ToDto(), EndDate = dayEnd.ToDto() };
            ITalsaTixHttpMobileResponse<DtoDashboardTripDurationDetailCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDurationDetailCollection>(FleetWebApiRoutes.DashboardRoutes.GetTriDurationDetailsCollectionByIdRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardTripDurationDetailCollection());
            // Conversion follows the other methods: ResponseData is converted first, then combined
            // with the raw response.
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDurationDetailCollection, ModelDashboardTripDurationDetailCollection>(response, response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Export rows for trip duration, sharing the other export calls' filters and conversion
        /// path.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationExportCollection>> GetTripDurationExportCollectionAsync(ReqDtoEntityType entityType, ReqDtoSelectedDateType dateType, List<long> selectedSiteIdCollection)
        {
            if (selectedSiteIdCollection == null || selectedSiteIdCollection.Count == 0)
            {
                return new TalsaTixHttpResponseModel<ModelDashboardTripDurationExportCollection> { Data = new ModelDashboardTripDurationExportCollection() };
            }

            var dtoRequestModel = new DtoReqDashboardGetCollection { SiteIdCollection = selectedSiteIdCollection, SelectedDate = dateType, EntityType = entityType };
            ITalsaTixHttpMobileResponse<DtoDashboardTripDurationExportCollection> response = await this.SubmitWebRequestAsync<DtoDashboardTripDurationExportCollection>(FleetWebApiRoutes.DashboardRoutes.GetTripDurationExportCollectionRoute, dtoRequestModel, this.Parameters, true, new DtoDashboardTripDurationExportCollection());
            return HttpResponseConverters.ToResponseModel<DtoDashboardTripDurationExportCollection, ModelDashboardTripDurationExportCollection>(response, response.ResponseData.ToModelCollection());
        }
        #endregion
    }
}
