/*
 * Declares the organisation and site operations: details by id, lists by id sets or by the current
 * user, saves, classifications, and assistance numbers. Details and summaries use separate models,
 * such as ModelOrganisationDetail versus ModelOrganisation and ModelSiteDetail versus ModelSite.
 * Saves take the detail model and return a string payload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiGroupClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<ModelOrganisationDetail>> GetOrganisationDetailByIdAsync(
            long orgId
        );

        /// <summary>
        /// Methods without parameters, such as this one, take no user or org id in their signature.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByUserIdAsync();

        /// <summary>
        /// The id list is an IEnumerable&lt;long&gt;, so any sequence of organisation ids can be
        /// passed.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByOrgIdListAsync(
            IEnumerable<long> orgIdList
        );

        Task<ITalsaTixHttpResponseModel<string>> SaveOrganisationAsync(ModelOrganisationDetail model);

        Task<ITalsaTixHttpResponseModel<ModelOrgClassificationCollection>> GetOrgClassificationCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelMedicalAndRoadsideAssist>> GetMedicalAndRoadsideAssistNumbersAsync();

        Task<ITalsaTixHttpResponseModel<ModelSiteDetail>> GetSiteDetailByIdAsync(long siteId);

        Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionByOrgIdAsync(long orgId);

        Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionBySiteIdListAsync(
            IEnumerable<long> siteIdList
        );

        Task<ITalsaTixHttpResponseModel<string>> SaveSiteAsync(ModelSiteDetail model);

        /// <summary>
        /// Organisations and sites come back together in one ModelOrgAndSiteCollection from a
        /// single request.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelOrgAndSiteCollection>> GetOrgAndSiteCollectionByUserIdAsync();
    }
}
