/*
 * Declares the internal subscription contract over ITalsaTixMobileHttpClient, covering summaries,
 * statements, details, entity states, IMEI lookups and the payment profile. None of the methods
 * named ByOrgId take an org id parameter, so the caller cannot choose the organisation through
 * these signatures.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    internal interface ITalsaTixFleetApiSubscriptionClient :
        ITalsaTixMobileHttpClient {
        Task<ITalsaTixHttpResponseModel<ModelSubscriptionSummary>> GetSubscriptionSummaryByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelSubscriptionStatementDetail>> GetSubscriptionStatementDetailByIdAsync(long statementId);

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionDetail>>> GetSubscriptionDetailCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionStatement>>> GetSubscriptionStatementCollectionByOrgIdAsync();

        /// <summary>
        /// The three Has methods in this interface return their answer as a string payload, not a
        /// bool, so callers must interpret the text themselves.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> HasSubscriptionsForAnyStateByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState subscriptionState);

        /// <summary>
        /// Maps each long key to exactly one CoreEnums.SubscriptionState.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<long, CoreEnums.SubscriptionState>>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionEntityStatus>>> GetSubscriptionEntityStatusCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate);

        /// <summary>
        /// Both IMEI lookups accept any sequence of long ids. Each returns a dictionary whose long
        /// keys each map to a list of items.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImei>>>> GetSubscriptionImeiCollectionByIdListAsync(IEnumerable<long> subscriptionIds);

        Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(IEnumerable<long> subscriptionIds);

        Task<ITalsaTixHttpResponseModel<ModelSubscriptionPaymentProfile>> GetPaymentProfileByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> HasValidSubscriptionByOrgIdAsync();
    }
}
