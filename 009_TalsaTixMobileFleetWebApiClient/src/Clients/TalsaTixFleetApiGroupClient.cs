/*
 * Wraps the fleet web API's organisation and site endpoints behind typed async methods. Each
 * method builds a request DTO and hands it to the base class's SubmitWebRequestAsync, together
 * with a route and the shared Parameters object. The returned DTO data is then converted to a
 * client model by extension converters. ToResponseModel pairs that model with the rest of the HTTP
 * response. Two methods write OrgId into the shared Parameters before sending, and that value
 * stays there for every later call on this instance.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiGroupClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiGroupClient
    {
        public TalsaTixFleetApiGroupClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
        }

        /// <summary>
        /// Gets the organisation summary info based on id.
        /// </summary>
        /// <param name="orgId">The org id.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<ModelOrganisationDetail>> GetOrganisationDetailByIdAsync(long orgId)
        {
            // The same orgId goes into both OrgId and Id, so the endpoint finds it whichever field
            // it reads.
            var request = new DtoReqGenericGetById() { OrgId = orgId, Id = orgId };

            // This mutates shared state: after this call, Parameters.OrgId stays equal to orgId
            // for all later requests made through this client.
            Parameters.OrgId = orgId;
            // The fourth argument is false here, whereas GetOrganisationCollectionByUserIdAsync
            // omits it and so gets the base method's default.
            var response = await SubmitWebRequestAsync<DtoOrganisationDetail>(FleetWebApiRoutes.GroupRoutes.Orgs.GetOrganisationDetailByIdRoute, request, Parameters, false);

            // ResponseData is dereferenced without a check before ToModel runs.
            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        /// <summary>
        /// Gets a collection of organisations based on a collection of org Ids.
        /// </summary>
        /// <param name="orgIdList">The organisation Id list.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByOrgIdListAsync(IEnumerable<long> orgIdList)
        {
            // orgIdList is stored as given and not copied or enumerated at this point.
            var request = new DtoReqGenericGetCollectionByIdList() { IdList = orgIdList };
            var response = await SubmitWebRequestAsync<List<DtoOrganisation>>(FleetWebApiRoutes.GroupRoutes.Orgs.GetOrganisationCollectionByIdListRoute, request, Parameters, false);

            // ToModelCollection turns the List of DtoOrganisation into a List of ModelOrganisation
            // for the typed response.
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Gets the organisation collection for the user specified in the <see cref="TalsaTixMobileWebApiClientBase.Parameters"/> as the <see cref="ITalsaTixMobileWebApiParameters.UserId"/>
        /// </summary>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByUserIdAsync()
        {
            // No id is set on this request, so the only caller context sent is what Parameters
            // already holds.
            var request = new DtoReqGenericGetCollectionById();

            var response = await SubmitWebRequestAsync<List<DtoOrganisation>>(FleetWebApiRoutes.GroupRoutes.Orgs.GetOrganisationCollectionByUserIdRoute, request, Parameters);
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Saves the organisation details.
        /// </summary>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveOrganisationAsync(ModelOrganisationDetail model)
        {
            // The Id is taken from model.Id and sent alongside the converted DTO, so the request
            // carries the identifier outside the DTO as well.
            var request = new DtoReqGenericSave<DtoOrganisationDetail>() { Id = model.Id, Dto = model.ToDto() };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.GroupRoutes.Orgs.SaveOrganisationRoute, request, Parameters);
            // The string result is passed through unchanged, with no converter step.
            return response.ToResponseModel(response.ResponseData);
        }

        /// <summary>
        /// Gets the organisation classification collection by org identifier.
        /// </summary>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<ModelOrgClassificationCollection>> GetOrgClassificationCollectionByOrgIdAsync()
        {
            var request = new DtoReqGenericGetCollectionById();
            // This is the only call that passes true and a fresh empty
            // DtoOrgClassificationCollection as extra arguments to SubmitWebRequestAsync.
            var response = await SubmitWebRequestAsync<DtoOrgClassificationCollection>(FleetWebApiRoutes.GroupRoutes.Orgs.GetOrgClassificationCollectionByOrgIdAsyncRoute, request, Parameters, true, new DtoOrgClassificationCollection());

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        /// <summary>
        /// Gets the organisation emergency and roadside assist numbers.
        /// </summary>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<ModelMedicalAndRoadsideAssist>> GetMedicalAndRoadsideAssistNumbersAsync()
        {
            // Any exception in the request or in building the model is swallowed. This includes a
            // null ResponseData being dereferenced.
            try
            {
                // This overload takes no request DTO; null is passed as its last argument.
                var response = await SubmitWebRequestAsync<DtoMedicalAndRoadsideAssist>(FleetWebApiRoutes.GroupRoutes.Orgs.GetMedicalAndRoadsideAssistNumbersRoute, Parameters, null);
                // Only MedicalNumber and RoadsideNumber are copied into a new model here, rather
                // than going through a converter.
                return response.ToResponseModel(new ModelMedicalAndRoadsideAssist() { MedicalNumber = response.ResponseData.MedicalNumber, RoadsideNumber = response.ResponseData.RoadsideNumber });
            }
            catch
            {
                // On failure the caller gets a response whose Data is an empty model and whose
                // other fields are left at their defaults, so no exception reaches the caller.
                return new TalsaTixHttpResponseModel<ModelMedicalAndRoadsideAssist>() { Data = new ModelMedicalAndRoadsideAssist() };
            }
        }

        /// <summary>
        /// Gets the site detail based on id.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<ModelSiteDetail>> GetSiteDetailByIdAsync(long siteId)
        {
            // Only Id is set. Unlike GetOrganisationDetailByIdAsync, OrgId is not filled in here
            // and Parameters is left unchanged.
            var request = new DtoReqGenericGetById() { Id = siteId };
            var response = await SubmitWebRequestAsync<DtoSiteDetail>(FleetWebApiRoutes.GroupRoutes.Sites.GetSiteDetailByIdRoute, request, Parameters);

            return response.ToResponseModel(response.ResponseData.ToModel());
        }

        /// <summary>
        /// Gets the site collection by org identifier.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionByOrgIdAsync(long orgId)
        {
            // As in GetOrganisationDetailByIdAsync, orgId fills both Id and OrgId.
            var request = new DtoReqGenericGetCollectionById() { Id = orgId, OrgId = orgId };
            // This leaves Parameters.OrgId set to orgId after the call, changing the org context
            // for later requests on the same instance.
            Parameters.OrgId = orgId;
            var response = await SubmitWebRequestAsync<List<DtoSite>>(FleetWebApiRoutes.GroupRoutes.Sites.GetSiteCollectionByOrgIdRoute, request, Parameters);
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Gets the collection of sites based on a list of ids.
        /// </summary>
        /// <param name="siteIdList">The site id list.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
        {
            var request = new DtoReqGenericGetCollectionByIdList() { IdList = siteIdList };
            // The fourth argument is false, matching the other id-list lookup,
            // GetOrganisationCollectionByOrgIdListAsync.
            var response = await SubmitWebRequestAsync<List<DtoSite>>(FleetWebApiRoutes.GroupRoutes.Sites.GetSiteCollectionByIdListRoute, request, Parameters, false);

            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        /// <summary>
        /// Saves the site (Insert/Update)
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveSiteAsync(ModelSiteDetail model)
        {
            // The request Id comes from model.SiteId, not from a generic Id property as in
            // SaveOrganisationAsync.
            var request = new DtoReqGenericSave<DtoSiteDetail>() { Id = model.SiteId, Dto = model.ToDto() };
            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.GroupRoutes.Sites.SaveSiteRoute, request, Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        /// <summary>
        /// Gets the organisation and site collection by user identifier.
        /// </summary>
        /// <returns></returns>
        public async Task<ITalsaTixHttpResponseModel<ModelOrgAndSiteCollection>> GetOrgAndSiteCollectionByUserIdAsync()
        {
            var request = new DtoReqGenericGetCollectionById();

            // The route comes from the Legacy group rather than Orgs or Sites. The request is
            // empty, as in GetOrganisationCollectionByUserIdAsync.
            var response = await SubmitWebRequestAsync<DtoOrgAndSiteCollection>(FleetWebApiRoutes.GroupRoutes.Legacy.GetOrgAndSiteCollectionUserIdRoute, request, Parameters);
            // ToModel converts the combined DtoOrgAndSiteCollection into a
            // ModelOrgAndSiteCollection in one step.
            return response.ToResponseModel(response.ResponseData.ToModel());
        }
    }
}
