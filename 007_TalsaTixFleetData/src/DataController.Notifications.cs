/*
 * Wraps the notification and notification-rule endpoints of the API service and keeps two
 * in-memory cache entries in step with them: the notification list under "NotificationsList" and
 * the rule list under "NotificationRuleList". Write operations call the API first and only then
 * patch the cached list in place. The patched list is put back into the cache by invalidating the
 * key and storing it again. Rule reads go through GetOrFetchObjectFromMemory, which falls back to
 * GetNotificationRulesFromApi when the rule list is not cached.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Extensions;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Data
{
  public partial class DataController : IDataController
  {

    public async Task<List<NotificationEventEntity>> GetNotificationEventsByNotificationId(List<string> notificationIds)
    {
      var notificationEvents = await this.apiDataService.GetEventsForNotificationAsync(new ModelNotificationId { NotificationIds = notificationIds });
      // A null reply from the API becomes an empty list, so callers never get null back.
      return notificationEvents != null ? notificationEvents.Map<List<NotificationEventEntity>>() : new List<NotificationEventEntity>();
    }

    public async Task UpdateNotifications(List<string> notificationIdsToUpdate, bool markAsUnread)
    {
      ModelNotificationUpdate carrier = new ModelNotificationUpdate { NotificationIdCollection = notificationIdsToUpdate, MarkAsUnRead = markAsUnread };
      var success = await this.apiDataService.UpdateNotificationsAsync(carrier);

      // The cache patch runs on a separate task that is not awaited, so it may not yet be applied
      // when this method returns.
      _ = Task.Run(async () =>
      {
        if (success)
        {
          var notifications = await this.cacheManager.GetObjectInMemory<List<ModelNotification>>("NotificationsList");
          if (notifications != null)
          {
            // Ids not present in the cached list are skipped; matching items get IsRead set to the
            // opposite of markAsUnread.
            foreach(var notificationId in notificationIdsToUpdate)
            {
              var itemToUpdate = notifications.FirstOrDefault(x => x.NotificationId == notificationId);
              if (itemToUpdate != null)
              {
                itemToUpdate.IsRead = !markAsUnread;
              }
            }
            // Invalidating and then inserting replaces the entry with one that never expires.
            await this.cacheManager.Invalidate("NotificationsList");
            await this.cacheManager.InsertObjectInMemory("NotificationsList", notifications, CacheExpiry.Never);
          }
        }
      }).ConfigureAwait(false);
    }

    public async Task<bool> DeleteNotifications(List<string> notificationIds)
    {
      ModelNotificationDelete carrier = new ModelNotificationDelete { NotificationIds = notificationIds };
      var success = await this.apiDataService.DeleteNotificationsAsync(carrier);
      if (success)
      {
        var notifications = await this.cacheManager.GetObjectInMemory<List<ModelNotification>>("NotificationsList");
        if (notifications != null)
        {
          // Removes every cached notification whose id is in the request; if nothing was cached,
          // the cache is left empty.
          notifications.RemoveAll(x => notificationIds.Contains(x.NotificationId));
          await this.cacheManager.Invalidate("NotificationsList");
          await this.cacheManager.InsertObjectInMemory("NotificationsList", notifications, CacheExpiry.Never);
        }
      }

      // The API result is returned whether or not a cached list existed to patch.
      return success;
    }

    public async Task<List<NotificationRuleEntity>> GetNotificationRules()
    {
      // On a miss the rules are loaded from the API and cached for one day.
      return await this.cacheManager.GetOrFetchObjectFromMemory("NotificationRuleList", this.GetNotificationRulesFromApi, CacheExpiry.OneDay, false);
    }

    public async Task<NotificationRuleEntity> GetNotificationRuleByNotificationId(string notificationId)
    {
      NotificationRuleEntity rule = null;
      var notificationRules = await this.cacheManager.GetOrFetchObjectFromMemory("NotificationRuleList", this.GetNotificationRulesFromApi, CacheExpiry.OneDay, false);
      if (notificationRules != null)
      {
        // Returns the first rule with a matching NotificationId, or null when none matches or no
        // list is available.
        rule = notificationRules.FirstOrDefault(x => x.NotificationId == notificationId);
      }
      return rule;
    }

    private async Task<List<NotificationRuleEntity>> GetNotificationRulesFromApi()
    {
      var notificationRulesApi = await this.apiDataService.GetNotificationRulesAsync();
      List<NotificationRuleEntity> notificationRules = notificationRulesApi.ToEntities();
      return notificationRules;
    }

    public async Task<NotificationRuleEntity> SaveNotificationRule(NotificationRuleEntity rule)
    {
      var ruleCarrier = rule.ToApiClientModel();
      var selectedOrg = await this.GetSelectedOrganisationAsync();
      NotificationRuleEntity savedRule = null;
      // Without a selected organisation the API is not called and null is returned.
      if (selectedOrg != null)
      {
        var savedRuleCarrier = await this.apiDataService.SaveNotificationRuleAsync(ruleCarrier);
        savedRule = savedRuleCarrier.ToEntity();
        if (savedRule == null) return null;
        var rules = await this.GetNotificationRules();
        
        if (rules != null)
        {
          // Matching uses the NotificationId of the rule that was passed in, not the one on the
          // saved rule returned by the API.
          var existingRule = rules.FirstOrDefault(x => x.NotificationId == rule.NotificationId);
          if (existingRule != null)
          {
            rules.RemoveAll(x => x.NotificationId == rule.NotificationId);
            rules.Add(savedRule);
          }
          else
          {
            rules.Add(savedRule);
          }

          await this.cacheManager.Invalidate("NotificationRuleList");
          // Invalidating the key and then fetching with a delegate that returns the patched list
          // puts that list back in the cache for another day.
          await this.cacheManager.GetOrFetchObjectFromMemory("NotificationRuleList", async () => { return rules; }, CacheExpiry.OneDay, false);
        }  
      }
      return savedRule;
    }

    public async Task DeleteNotificationRules(List<string> notificationIds)
    {
      ModelNotificationDelete carrier = new ModelNotificationDelete();
      carrier.NotificationIds = notificationIds;
      await this.apiDataService.DeleteNotificationRulesAsync(carrier);
      // If the list was not cached, it is fetched here, after the delete has already gone to the
      // API.
      var notificationRules = await this.cacheManager.GetOrFetchObjectFromMemory("NotificationRuleList", () => this.GetNotificationRulesFromApi(), CacheExpiry.OneDay, false);
      if (notificationRules != null)
      {
        notificationRules.RemoveAll(x => notificationIds.Contains(x.NotificationId));
      }
      await this.cacheManager.Invalidate("NotificationRuleList");
      await this.cacheManager.GetOrFetchObjectFromMemory("NotificationRuleList", async () => { return notificationRules; }, CacheExpiry.OneDay, false);

    }

    public async Task ClearNotificationsFromCache()
    {
      await this.cacheManager.Invalidate("NotificationsList");
    }

    public async Task ClearNotificationRulesFromCache()
    {
      await this.cacheManager.Invalidate("NotificationRuleList");
    }
  }
}
