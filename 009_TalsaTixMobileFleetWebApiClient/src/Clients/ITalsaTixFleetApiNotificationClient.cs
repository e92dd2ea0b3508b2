/*
 * Declares notification rule management, notification retrieval, deletion, updates and badge
 * counts. Rules and notifications are deleted through the same ModelNotificationDelete shape.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiNotificationClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// Unlike the other saves in these clients, this one returns the ModelNotificationRule
        /// model rather than a string.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelNotificationRule>> SaveNotificationRuleAsync(ModelNotificationRule notification);

        Task<ITalsaTixHttpResponseModel<List<ModelNotificationRule>>> GetNotificationRuleCollectionByOrgAndUserIdAsync();

        /// <summary>
        /// The markAsListed flag is sent with the read, so fetching the list can also carry a
        /// request to mark the notifications.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionByUserIdAsync(
            bool markAsListed
        );

        /// <summary>
        /// The lastDateTime parameter is nullable, so callers may pass null when they have no
        /// earlier timestamp.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionOnDemandByUserIdAsync(
            DateTime? lastDateTime
        );

        /// <summary>
        /// This takes the same lastDateTime as the on-demand call plus an int debugLevel, and it
        /// returns a ModelNotificationDebugResponse instead of a list.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelNotificationDebugResponse>> DebugGetNotificationCollectionOnDemandByUserIdAsync(
            DateTime? lastDateTime, int debugLevel
        );

        Task<ITalsaTixHttpResponseModel<List<ModelNotificationEventItem>>> GetNotificationEventItemCollectionByIdAsync(
            ModelNotificationId notificationIds
        );

        /// <summary>
        /// Rule and notification deletes share ModelNotificationDelete, so the method chosen
        /// decides what the same model is applied to.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationRulesAsync(ModelNotificationDelete model);

        Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationsAsync(ModelNotificationDelete model);

        Task<ITalsaTixHttpResponseModel<string>> UpdateNotificationsAsync(ModelNotificationUpdate model);

        Task<ITalsaTixHttpResponseModel<ModelNotificationBadgeCount>> GetNotificationBadgeCountAsync();
    }
}
