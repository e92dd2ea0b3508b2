/*
 * Declares reminder operations: classifications by category, reminder lists by site, details,
 * saves, recipient saves and deletes. Recipients are saved through a separate call keyed by
 * reminderId rather than inside the detail model. Every write returns a string payload.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiReminderClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// The category is a CoreEnums.ReminderClassificationCategory value, so only members of
        /// that enum can be passed.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelReminderClassification>>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(
            CoreEnums.ReminderClassificationCategory category
        );

        /// <summary>
        /// The site ids must be a concrete List&lt;long&gt;, not any IEnumerable.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelReminderDetail>>> GetReminderCollectionByOrgIdAsync(
            List<long> selectedSiteIds
        );

        Task<ITalsaTixHttpResponseModel<ModelReminderDetail>> GetReminderDetailsByIdAsync(long reminderId);

        Task<ITalsaTixHttpResponseModel<string>> SaveReminderAsync(ModelReminderDetail model);

        Task<ITalsaTixHttpResponseModel<string>> SaveReminderClassificationAsync(ModelReminderClassification model);

        /// <summary>
        /// The whole recipient list is sent in one call for the given reminderId.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveReminderRecipientCollectionAsync(
            long reminderId, List<ModelReminderRecipient> modelCollection
        );

        Task<ITalsaTixHttpResponseModel<string>> DeleteReminderAsync(long reminderId);
    }
}
