/*
 * Answers subscription questions by forwarding to the injected IDataController's
 * organisation-scoped ("ByOrgId") calls, none of which take an argument here except the state
 * filter. Each query runs inside the base class's CheckForErrorsAsync and passes the same
 * SubscriptionFetchError key. HasAvailableSubscriptionsAsync reduces to a yes/no the same summary
 * that GetSubscriptionsSummaryAsync returns whole. The class also carries an MvvmCross messenger
 * token that it never sets or reads itself.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.Managers
{
    public class SubscriptionManager : BaseManager, ISubscriptionManager
    {
        readonly IDataController _dataContext;

        public SubscriptionManager(IDataController dataContext, IAuthenticationManager authManager) : base(authManager)
        {
            _dataContext = dataContext;
        }

        public async Task<bool> HasAvailableSubscriptionsAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                ModelSubscriptionSummaryEntity result = await _dataContext.GetSubscriptionSummaryByOrgIdAsync();

                // True when either available count is above zero: self-install 0 and tamper-proof
                // 3 gives true, while both 0 or negative gives false. A null summary would throw
                // here, inside the wrapped delegate.
                return result.TotalSelfInstallSubscriptionAvailableQuantity > 0 || result.TotalTamperProofSubscriptionAvailableQuantity > 0;
            }, LanguageResolver.SubscriptionFetchError);
        }

        public async Task<ModelSubscriptionSummaryEntity> GetSubscriptionsSummaryAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSubscriptionSummaryByOrgIdAsync();
            }, LanguageResolver.SubscriptionFetchError);
        }

        public async Task<Dictionary<long, SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();
            }, LanguageResolver.SubscriptionFetchError);
        }

        public async Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSubscriptionEntityStatusCollectionByOrgIdAsync();
            }, LanguageResolver.SubscriptionFetchError);
        }

        public async Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSubscriptionDetailCollectionByOrgIdAsync();
            }, LanguageResolver.SubscriptionFetchError, false, null, false);
        }

        public async Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState state)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.HasAnySubscriptionByOrgIdAndStateAsync(state);
            }, LanguageResolver.SubscriptionFetchError);
        }

        /// <summary>
        /// Holding an MvxSubscriptionToken keeps a messenger subscription alive, and disposing it
        /// unsubscribes; this class only stores it for callers.
        /// </summary>
        public MvxSubscriptionToken SubscriptionRefreshToken { get; set; }
    }
}
