/*
 * Manages notification and notification-rule data for the view layer. It builds a view model from
 * a serialized push payload held in SharedContextStatic on first read. It fetches, caches, updates
 * and deletes notifications and rules through the data controller, and turns a notification into
 * map parameters. Most public calls run their work inside the base class's CheckForErrorsAsync
 * with a localized error message; SaveNotificationRule handles exceptions itself and may retry
 * once after resuming the session. InvalidateCache clears both caches on a background task and
 * resets the shared push state, but leaves any already built Notification in its field.
 */
#region

using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModelExtensions;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Notifications;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Data;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using Utility = TalsaTix.Fleet.Utilities.Utility;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Core.WebApi.Shared;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

#endregion

namespace TalsaTix.Fleet.Core.Managers
{
    public class NotificationManager : BaseManager, INotificationManager
    {
        private readonly IDataController dataContext;
        private readonly IUserInteraction userInteraction;
        private readonly IAuthenticationManager authManager;

        /// <summary>
        /// Filled lazily by the Notification getter from the shared payload, or directly through
        /// the setter.
        /// </summary>
        private NotificationViewModel _notification;
        public NotificationViewModel Notification
        {
            get
            {
                try {
                    // Deserializes only when nothing is cached and a payload exists, so a later
                    // change to SerializedNotification is ignored until the field is set back to
                    // null.
                    if (_notification == null && !string.IsNullOrEmpty(SharedContextStatic.SerializedNotification))
                    {
                        // With NullValueHandling.Ignore, null JSON values leave properties at
                        // their defaults instead of assigning null.
                        ModelEventPushNotification modelPayload = JsonConvert.DeserializeObject<ModelEventPushNotification>(SharedContextStatic.SerializedNotification, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });

                        // Any rule type containing "assetwithd" in any letter case, such as
                        // "AssetWithDriver", is rewritten to the exact value "ASSETWITHDRIVERS"
                        // before mapping.
                        if (modelPayload != null && modelPayload.RuleType != null && modelPayload.RuleType.ToLower().Contains("assetwithd"))
                        {
                            modelPayload.RuleType = "ASSETWITHDRIVERS";
                        }

                        ModelNotification notification = modelPayload.Map<ModelNotification>();
                        // The event time is set explicitly from the payload's EventDateTime, as a
                        // string, and its TimeZone short code.
                        notification.EventTime = new ModelZonedDateTime();
                        notification.EventTime.IsoDateTimeString = modelPayload.EventDateTime.ToString();
                        notification.EventTime.TimeZoneShortCode = modelPayload.TimeZone;

                        // Two-step mapping: the model becomes a NotificationEntity first, then the
                        // view model.
                        NotificationViewModel vmNotification = notification.MapNotificationEntity<NotificationEntity>().Map<NotificationViewModel>();

                        // HasPosition is copied from the payload after mapping, overriding
                        // whatever the mapping produced.
                        vmNotification.HasPosition = modelPayload.HasPosition;

                        _notification = vmNotification;
                    }
                } catch (Exception ex) {
                    // A parse or mapping failure is reported and leaves the field null, so the
                    // getter returns null and retries on the next read while the payload is still
                    // present.
                    ErrorHandler.HandleError(LanguageResolver.NotificationError, ex, GetType().Name, Utility.GetMethodName(nameof(Notification)), true);
                }
                return _notification;
            }
            set => _notification = value;
        }

        /// <summary>
        /// Separate from SharedContextStatic.NavigateToNotifications, which InvalidateCache resets;
        /// nothing in this class reads or writes this property.
        /// </summary>
        public bool NavigateToNotifications { get; set; }

        /// <summary>
        /// Stored for callers; this class neither assigns nor disposes the token.
        /// </summary>
        public MvxSubscriptionToken PushEventToken { get; set; }

        public NotificationManager(
            IAuthenticationManager authManager,
            IDataController dataContext,
            IUserInteraction userInteraction) : base(authManager)
        {
            this.dataContext = dataContext;
            this.authManager = authManager;
            this.userInteraction = userInteraction;
        }

        public async Task<MvxObservableCollection<TripEventViewModel>> FetchNotificationEvents(List<string> notificationIds)
        {
            return await CheckForErrorsAsync(
                async () =>
                {
                    var events = await dataContext.GetNotificationEventsByNotificationId(notificationIds);

                    // A null result from the data controller is passed on as null rather than as
                    // an empty collection.
                    if (events == null) return null;

                    var viewModelNotificationEvents = new MvxObservableCollection<TripEventViewModel>(events.Map<List<TripEventViewModel>>());

                    return viewModelNotificationEvents;
                },
                LanguageResolver.FetchNotificationEventsError,
                true,
                null,
                true);
        }

        /// <summary>
        /// Get latest or cached notifications
        /// </summary>
        public async Task<List<ModelNotification>> FetchMoreNotifications(bool forceRefresh = false)
        {
            // forceRefresh goes straight to the data controller; the list comes back newest first
            // by CreatedUtcTime, and a null list stays null.
            return await CheckForErrorsAsync(
                async () =>
                {
                    // 1.) get notifications
                    List<ModelNotification> notifications = await dataContext.GetNotifications(forceRefresh);

                    // 2.) return notifications
                    return notifications?.OrderByDescending(x => x.CreatedUtcTime).ToList();

                },
                LanguageResolver.FetchNotificationsError,
                true,
                null,
                true);
        }

        /// <summary>
        /// Get cached notifications
        /// </summary>
        public async Task<List<ModelNotification>> GetNotificationsFromCache()
        {
            // Reads only the cache and applies no ordering, unlike FetchMoreNotifications.
            return await CheckForErrorsAsync(
                async () =>
                {
                    return await dataContext.GetNotificationsFromCache();
                },
                LanguageResolver.FetchNotificationsError,
                true,
                null,
                true);
        }
        
        /// <summary>
        /// Add list of headers to an existing list of notifications.
        /// </summary>
        public List<INotificationDataModel> GetNotificationListWithHeaders(List<NotificationViewModel> notifications)
        {
            // Null or empty input yields an empty list with no headers.
            List<INotificationDataModel> notificationWithHeaders = new List<INotificationDataModel>();
            if (notifications != null && notifications.Count > 0)
            {
                notificationWithHeaders.AddRange(notifications);

                // One header is made for each distinct calendar date among the notifications'
                // event times.
                var distinctDates = notifications.Select(x => x.EventTime.Date)
                                        .Distinct()
                                        .ToList();
                var notificationHeaders = new List<NotificationHeaderViewModel>();
                foreach (var eventDate in distinctDates)
                {
                    var date = Mvx.IoCConstruct<NotificationHeaderViewModel>();
                    // The header time is the last tick of that day. For 5 March it formats as 5
                    // March 23:59 in the current culture's short patterns, so the descending sort
                    // places it above that day's earlier notifications.
                    date.EventTimeIsoDTStr = string.Format("{0} {1}", eventDate.AddDays(1).AddTicks(-1).ToShortDateString(), eventDate.AddDays(1).AddTicks(-1).ToShortTimeString());
                    notificationHeaders.Add(date);
                }

                if (notificationHeaders.Count > 0)
                    notificationWithHeaders.AddRange(notificationHeaders);

                
                // Every item, header or notification, is sorted by parsing EventTimeIsoDTStr with
                // DateTime.Parse in the current culture; a string that fails to parse throws here.
                notificationWithHeaders = notificationWithHeaders.OrderByDescending(x => DateTime.Parse(x.EventTimeIsoDTStr)).ToList();
            }

            return notificationWithHeaders;
        }

        public async Task UpdateNotifications(List<string> notificationIds, bool markAsUnread)
        {
            await CheckForErrorsAsync(async () =>
            {
                // markAsUnread is passed through unchanged; the call returns no result.
                await dataContext.UpdateNotifications(notificationIds, markAsUnread);
            }, LanguageResolver.UpdateNotificationsError, true);
        }

        public async Task<bool> DeleteNotifications(List<string> notificationIds)
        {

            return await CheckForErrorsAsync(
                async () =>
                {
                    // The user gets a toast for either outcome, and the boolean from the data
                    // controller becomes the method's result.
                    var deleteSuccessful = await dataContext.DeleteNotifications(notificationIds);
                    if (deleteSuccessful)
                        userInteraction.ToastAlert(LanguageResolver.NotificationsDeleted, 4000);
                    else
                        userInteraction.ToastAlert(LanguageResolver.NotificationRuleNotDeleted, 4000);
                    return deleteSuccessful;
                },
                LanguageResolver.NotificationRuleNotDeleted,
                false,
                false,
                true);
        }

        #region Fleet notifications Rules
        public async Task<MvxObservableCollection<NotificationRuleViewModel>> FetchNotificationRules()
        {
            return await CheckForErrorsAsync(
                async () =>
                {
                    var notificationRulesList = await dataContext.GetNotificationRules();

                    // Rules are converted through the ToViewModels extension into a fresh
                    // observable collection on each call.
                    return new MvxObservableCollection<NotificationRuleViewModel>(notificationRulesList.ToViewModels());
                },
                LanguageResolver.FetchNotificationRulesError,
                false,
                null,
                true);
        }

        public async Task<NotificationRuleViewModel> SaveNotificationRule(NotificationRuleViewModel ruleViewModel)
        {
            // The public entry allows one session-resume retry; the retry itself runs with
            // canResume false.
            return await SaveNotificationRule(ruleViewModel, true);
        }

        private async Task<NotificationRuleViewModel> SaveNotificationRule(NotificationRuleViewModel ruleViewModel, bool canResume)
        {
            try {
                NotificationRuleEntity entity = NotificationRuleExtensions.ToEntity(ruleViewModel);
                NotificationRuleEntity rule = await dataContext.SaveNotificationRule(entity);
                NotificationRuleViewModel result = null;
                // A null rule from the data controller gives a null result without any message.
                if (rule != null)
                    result = rule.ToViewModel();
                return result;
            } catch (Exception ex) {
                
                // On an unauthorized error, ResumeSession receives a retry delegate that cannot
                // resume again, so a second unauthorized error does not loop; a null task from
                // ResumeSession gives null.
                if(ex is TalsaTixMobileUnauthorizedException && canResume)
                {
                    var retry = await authManager.ResumeSession(() => SaveNotificationRule(ruleViewModel, false));
                    return retry != null ? await retry : null;
                }
                else if (ex is TalsaTixMobileValidationException || ex is System.FormatException)
                    userInteraction.ToastErrorAlert(LanguageResolver.NotificationRuleNonUniqueError, 4000);
                else if (ex is TalsaTixMobileUIException)
                    userInteraction.ToastErrorAlert(LanguageResolver.SaveNotificationRuleError, 4000);
                else
                    ErrorHandler.HandleError(LanguageResolver.SaveNotificationRuleError, ex, GetType().Name, Utility.GetMethodName(nameof(SaveNotificationRule)),true);

                // Every handled error path returns null, so callers cannot tell a validation
                // failure from an unexpected error by the result alone.
                return null;
            }
        }

        public async Task<bool> DeleteNotificationRules(List<string> notificationIds)
        {
            return await CheckForErrorsAsync(
                async () =>
                {
                    // The data call's result is not inspected: true is returned whenever it
                    // completes without throwing.
                    await dataContext.DeleteNotificationRules(notificationIds);

                    userInteraction.ToastAlert(LanguageResolver.NotificationRuleDeleteSuccess, 4000);
                    return true;
                },
                LanguageResolver.NotificationRuleNotDeleted,
                false,
                false,
                true);
        }
        #endregion

        /// <summary>
        /// Extracts asset/driver from Notification data, and returns for use in maps, so users can see an asset/driver on an external address when they tap on address to navigate. 
        /// </summary>
        public MapParameter GetMapObject(NotificationViewModel notification = null)
        {
            // With no argument, this falls back to the push-derived Notification, which may
            // deserialize the shared payload at this point.
            notification = notification ?? Notification;
            if (notification == null)
                return null;

            // Driver notifications are keyed by DriverId and all others by AssetId.
            string favId = notification.IsDriverNotification ? notification.DriverId :notification.AssetId;
            // For example, DriverName "Driver 1" with EmployeeNumber "42" gives "Driver 1 (42)";
            // an empty number leaves just the name.
            string displayName = string.IsNullOrEmpty(notification.EmployeeNumber) ? notification.DriverName :  $"{notification.DriverName} ({notification.EmployeeNumber})";
            string displayDescription = string.IsNullOrEmpty(notification.RegistrationNo) ? notification.AssetDescription : $"{notification.AssetDescription} ({notification.RegistrationNo})";
            // TryParse leaves 0 on failure, so an empty, non-numeric or "0" id makes the method
            // return null.
            long.TryParse(favId, out long lgFavId);
            if (lgFavId == 0) return null;


            // Name and Description swap roles: for a driver notification Name holds the driver
            // text and Description the asset text, and otherwise the reverse.
            return new MapParameter()
            {
                NotificationId = notification.NotificationId,
                FavouriteId = lgFavId,
                IsDriver = notification.IsDriverNotification,
                MapContentType = MapContentType.QueryNotification,
                TripEvent = notification.TripEvent,
                Name = notification.IsDriverNotification ? displayName : displayDescription,
                Description = notification.IsDriverNotification ? displayDescription : displayName,
                ImageUrl = notification.ImageUrl
            };
        }

        public void InvalidateCache()
        {
            // The task is not awaited, so the caches may still be clearing when this method
            // returns, and exceptions thrown inside the task are not observed here.
            Task.Run(() =>
            {
                dataContext.ClearNotificationsFromCache();
                dataContext.ClearNotificationRulesFromCache();
            });

            // Clearing the payload stops the Notification getter from rebuilding a view model once
            // its field is null.
            SharedContextStatic.SerializedNotification = string.Empty;
            SharedContextStatic.NavigateToNotifications = false;
        }
    }
}
