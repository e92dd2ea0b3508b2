/*
 * Contract for reading subscription data for an organisation: availability and existence checks as
 * bools, a summary entity, state, status and detail collections. None of the ...ByOrgId methods
 * takes an organisation id, so the organisation comes from the implementer. A messenger token can
 * be held for refresh subscriptions.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common.Models;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
    using MvvmCross.Plugin.Messenger;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ISubscriptionManager
    {
        Task<bool> HasAvailableSubscriptionsAsync();
        Task<ModelSubscriptionSummaryEntity> GetSubscriptionsSummaryAsync();
        /// <summary>
        /// Maps a long id to its CoreEnums.SubscriptionState.
        /// </summary>
        Task<Dictionary<long, CoreEnums.SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();
        Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync();
        Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync();
        Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState state);
        MvxSubscriptionToken SubscriptionRefreshToken { get; set; }
    }
}
