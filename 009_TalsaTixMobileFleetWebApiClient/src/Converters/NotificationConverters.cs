/*
 * Converts notification data between the web API's transfer objects and the client's model
 * objects, in both directions. Each single-item converter gets its target object from the shared
 * ToBaseModel, ToBaseEventModel or ToBaseDto helper and then copies its own fields onto it. Each
 * collection converter loops over the matching single-item converter. Rule conversion nests the
 * movement-alert converters, which turn day-of-week enums into integers and back. The rule
 * converters replace most null lists with empty ones, so callers can iterate them without checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Notifications;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    /// <summary>
    /// Holds the converters as extension methods, so calls read as dto.ToModel() or model.ToDto(),
    /// and the receiver's type picks the overload.
    /// </summary>
    public static class NotificationConverters
    {
        #region DtoNotification >> model conversion
        /// <summary>
        /// Returns null for a null dto, which lets ToModelCollection drop that entry. Otherwise
        /// every field is copied one to one. Only EventTime goes through its own ToModel conversion
        /// instead of being assigned directly.
        /// </summary>
        public static ModelNotification ToModel(this DtoNotification dto)
        {
            if (dto == null) { return null; }

            ModelNotification model = dto.ToBaseModel<ModelNotification, DtoNotification>();

            model.NotificationId = dto.NotificationId;
            model.EventName = dto.EventName;
            model.AssetDescription = dto.AssetDescription;
            model.RegistrationNumber = dto.RegistrationNumber;
            model.OrgName = dto.OrgName;
            model.AssetId = dto.AssetId;
            model.DriverId = dto.DriverId;
            model.DriverName = dto.DriverName;
            model.EventTime = dto.EventTime.ToModel();
            model.ImageUrl = dto.ImageUrl;
            model.RuleType = dto.RuleType;
            model.IsRead = dto.IsRead;
            model.EmployeeNumber = dto.EmployeeNumber;
            model.CreatedUtcTime = dto.CreatedUtcTime;

            return model;
        }

        /// <summary>
        /// Always returns a new list and never null: it is empty for a null or empty input. A null
        /// entry gives null from ToModel and is skipped, so [a, null, b] yields two models. The
        /// output can therefore be shorter than the input and lose index alignment with it.
        /// </summary>
        public static List<ModelNotification> ToModelCollection(this List<DtoNotification> dtoList)
        {
            var modelList = new List<ModelNotification>();
            if (dtoList == null || dtoList.Count == 0) { return modelList; }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }
        #endregion DtoNotification >> model conversion

        #region DtoNotificationDebugResponse >> model conversion
        /// <summary>
        /// Wraps the converted notification list together with the twelve Debug values, which are
        /// copied unchanged. Because NotificationList goes through ToModelCollection, a null or
        /// empty list arrives as an empty list.
        /// </summary>
        public static ModelNotificationDebugResponse ToDebugModelCollection(this DtoNotificationDebugResponse dto)
        {
            ModelNotificationDebugResponse responseModel = new ModelNotificationDebugResponse()
            {
                NotificationList = dto.NotificationList.ToModelCollection(),
                Debug01 = dto.Debug01,
                Debug02 = dto.Debug02,
                Debug03 = dto.Debug03,
                Debug04 = dto.Debug04,
                Debug05 = dto.Debug05,
                Debug06 = dto.Debug06,
                Debug07 = dto.Debug07,
                Debug08 = dto.Debug08,
                Debug09 = dto.Debug09,
                Debug10 = dto.Debug10,
                Debug11 = dto.Debug11,
                Debug12 = dto.Debug12
            };

            return responseModel;
        }
        #endregion DtoNotificationDebugResponse >> model conversion

        #region DtoNotificationRule >> model conversion
        /// <summary>
        /// Copies the rule fields and converts the movement alerts through their own converter. It
        /// then replaces null id, recipient and location lists with empty ones.
        /// DurationAtLocationIdCollection is not in that set, so on the model it stays null when
        /// the dto's value is null.
        /// </summary>
        public static ModelNotificationRule ToModel(this DtoNotificationRule dto)
        {
            if (dto == null) { return null; }

            ModelNotificationRule model = dto.ToBaseModel<ModelNotificationRule, DtoNotificationRule>();

            model.AssetIds = dto.AssetIds;
            model.DriverIds = dto.DriverIds;
            model.EventIds = dto.EventIds;
            model.Recipients = dto.Recipients;
            model.NotificationId = dto.NotificationId;
            model.NotificationName = dto.NotificationName;
            model.RuleType = dto.RuleType;
            model.Email = dto.Email;
            model.InApp = dto.InApp;

            model.EntryLocationIdCollection = dto.EntryLocationIdCollection;
            model.ExitLocationIdCollection = dto.ExitLocationIdCollection;
            model.StartedLocationIdCollection = dto.StartedLocationIdCollection;
            model.StoppedLocationIdCollection = dto.StoppedLocationIdCollection;
            // ToModelCollection already returns a non-null list here and leaves out null alerts.
            model.MovementAlertCollection = dto.MovementAlertCollection.ToModelCollection();

            model.DurationAtLocationIdCollection = dto.DurationAtLocationIdCollection;
            model.DurationAtLocationInMinutes = dto.DurationAtLocationInMinutes;

            // These checks run after every copy, so they see the final values. Each null from the
            // dto becomes an empty list of the matching element type.
            if (model.AssetIds == null) { model.AssetIds = new List<string>(); }
            if (model.DriverIds == null) { model.DriverIds = new List<string>(); }
            if (model.EventIds == null) { model.EventIds = new List<string>(); }
            if (model.Recipients == null) { model.Recipients = new List<long>(); }

            if (model.EntryLocationIdCollection == null) { model.EntryLocationIdCollection = new List<long>(); }
            if (model.ExitLocationIdCollection == null) { model.ExitLocationIdCollection = new List<long>(); }
            if (model.StartedLocationIdCollection == null) { model.StartedLocationIdCollection = new List<long>(); }
            if (model.StoppedLocationIdCollection == null) { model.StoppedLocationIdCollection = new List<long>(); }
            if (model.MovementAlertCollection == null) { model.MovementAlertCollection = new List<ModelMovementAlertNotification>(); }

            return model;
        }

        /// <summary>
        /// Same contract as the notification list converter: the result is never null, and rules
        /// that convert to null are left out.
        /// </summary>
        public static List<ModelNotificationRule> ToModelCollection(this List<DtoNotificationRule> dtoList)
        {
            var modelList = new List<ModelNotificationRule>();
            if (dtoList == null || dtoList.Count == 0) { return modelList; }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        /// <summary>
        /// Builds the request dto for a rule. The four location collections and the duration
        /// collection are copied into new lists with ToList, so later changes to the model's lists
        /// do not reach the dto through them. The other lists are assigned directly. By the end,
        /// every list field on the dto is non-null.
        /// </summary>
        public static DtoNotificationRule ToDto(this ModelNotificationRule model)
        {
            DtoNotificationRule dto = model.ToBaseDto<DtoNotificationRule, ModelNotificationRule>();

            dto.AssetIds = model.AssetIds;
            dto.DriverIds = model.DriverIds;
            dto.EventIds = model.EventIds;
            dto.Recipients = model.Recipients;
            dto.NotificationId = model.NotificationId;
            dto.NotificationName = model.NotificationName;
            dto.RuleType = model.RuleType;
            dto.Email = model.Email;
            dto.InApp = model.InApp;

            // The ?. operator gives null for a null source list, and the checks further down then
            // turn that null into an empty list.
            dto.EntryLocationIdCollection = model.EntryLocationIdCollection?.ToList();
            dto.ExitLocationIdCollection = model.ExitLocationIdCollection?.ToList();
            dto.StartedLocationIdCollection = model.StartedLocationIdCollection?.ToList();
            dto.StoppedLocationIdCollection = model.StoppedLocationIdCollection?.ToList();
            dto.MovementAlertCollection = model.MovementAlertCollection.ToDtoCollection();

            dto.DurationAtLocationIdCollection = model.DurationAtLocationIdCollection?.ToList();
            dto.DurationAtLocationInMinutes = model.DurationAtLocationInMinutes;

            if (dto.AssetIds == null) { dto.AssetIds = new List<string>(); }
            if (dto.DriverIds == null) { dto.DriverIds = new List<string>(); }
            if (dto.EventIds == null) { dto.EventIds = new List<string>(); }
            if (dto.Recipients == null) { dto.Recipients = new List<long>(); }

            if (dto.EntryLocationIdCollection == null) { dto.EntryLocationIdCollection = new List<long>(); }
            if (dto.ExitLocationIdCollection == null) { dto.ExitLocationIdCollection = new List<long>(); }
            if (dto.StartedLocationIdCollection == null) { dto.StartedLocationIdCollection = new List<long>(); }
            if (dto.StoppedLocationIdCollection == null) { dto.StoppedLocationIdCollection = new List<long>(); }
            if (dto.MovementAlertCollection == null) { dto.MovementAlertCollection = new List<DtoMovementAlertNotification>(); }

            if (dto.DurationAtLocationIdCollection == null) { dto.DurationAtLocationIdCollection = new List<long>(); }

            return dto;
        }

        /// <summary>
        /// Converts one movement alert. Days are stored as their DayOfWeek integer values, Sunday 0
        /// through Saturday 6, so [Monday, Friday] becomes [1, 5].
        /// </summary>
        public static DtoMovementAlertNotification ToDto(this ModelMovementAlertNotification model)
        {
            DtoMovementAlertNotification dto = model.ToBaseDto<DtoMovementAlertNotification, ModelMovementAlertNotification>();

            // The output list is created before the loop so that days can be appended to it.
            dto.DayOfWeekCollection = new List<int>();

            dto.StartTime = model.StartTime.ToDto();
            dto.EndTime = model.EndTime.ToDto();

            // A null day list is replaced with an empty one on the model itself, so this
            // conversion writes to its input. The dto then gets an empty list.
            if (model.DayOfWeekCollection == null) { model.DayOfWeekCollection = new List<DayOfWeek>(); }
            foreach (var d in model.DayOfWeekCollection)
            {
                dto.DayOfWeekCollection.Add((int)d);
            }
            if (dto.DayOfWeekCollection == null) { dto.DayOfWeekCollection = new List<int>(); }


            return dto;
        }

        /// <summary>
        /// Returns an empty list for null or empty input. Otherwise each alert is converted in
        /// input order.
        /// </summary>
        public static List<DtoMovementAlertNotification> ToDtoCollection(this IList<ModelMovementAlertNotification> modelList)
        {
            var dtoList = new List<DtoMovementAlertNotification>();
            if (modelList == null || modelList.Count == 0) { return dtoList; }

            foreach (var m in modelList)
            {
                var d = m.ToDto();
                if (m != null)
                {
                    dtoList.Add(d);
                }
            }

            return dtoList;
        }

        /// <summary>
        /// Reverse of the alert ToDto: each integer is cast back to DayOfWeek, so [1, 5] becomes
        /// [Monday, Friday]. The cast does no validation, so a value such as 9 becomes an undefined
        /// DayOfWeek instead of failing.
        /// </summary>
        public static ModelMovementAlertNotification ToModel(this DtoMovementAlertNotification dto)
        {
            if (dto == null) { return null; }

            ModelMovementAlertNotification model = dto.ToBaseModel<ModelMovementAlertNotification, DtoMovementAlertNotification>();

            model.DayOfWeekCollection = new List<DayOfWeek>();

            model.StartTime = dto.StartTime.ToModel();
            model.EndTime = dto.EndTime.ToModel();

            // As on the ToDto side, a null day list is replaced on the input dto itself before the
            // loop reads it.
            if (dto.DayOfWeekCollection == null) { dto.DayOfWeekCollection = new List<int>(); }
            foreach (var d in dto.DayOfWeekCollection)
            {
                model.DayOfWeekCollection.Add((DayOfWeek)d);
            }
            if (model.DayOfWeekCollection == null) { model.DayOfWeekCollection = new List<DayOfWeek>(); }

            return model;
        }

        /// <summary>
        /// Returns a non-null list and drops any alert whose conversion gives null.
        /// </summary>
        public static List<ModelMovementAlertNotification> ToModelCollection(this List<DtoMovementAlertNotification> dtoList)
        {
            var modelList = new List<ModelMovementAlertNotification>();
            if (dtoList == null || dtoList.Count == 0) { return modelList; }

            foreach (var m in dtoList)
            {
                var d = m.ToModel();
                if (d != null)
                {
                    modelList.Add(d);
                }
            }

            return modelList;
        }
        #endregion DtoNotificationRule >> model conversion

        #region DtoNotificationEventItem >> model conversion
        /// <summary>
        /// Fields shared by event items are filled by ToBaseEventModel. Only NotificationId is
        /// added here.
        /// </summary>
        public static ModelNotificationEventItem ToModel(this DtoNotificationEventItem dto)
        {
            ModelNotificationEventItem model = dto.ToBaseEventModel<ModelNotificationEventItem, DtoNotificationEventItem>();
            model.NotificationId = dto.NotificationId;

            return model;
        }

        /// <summary>
        /// Empty or null input gives an empty list, and null conversions are skipped.
        /// </summary>
        public static List<ModelNotificationEventItem> ToModelCollection(this List<DtoNotificationEventItem> dtoList)
        {
            var modelList = new List<ModelNotificationEventItem>();
            if (dtoList == null || dtoList.Count == 0) { return modelList; }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }
        #endregion DtoNotificationEventItem >> model conversion

        #region DtoNotificationBadgeCount >> model conversion
        /// <summary>
        /// Only BadgeCount is copied on top of what ToBaseModel supplies.
        /// </summary>
        public static ModelNotificationBadgeCount ToModel(this DtoNotificationBadgeCount dto)
        {
            ModelNotificationBadgeCount model = dto.ToBaseModel<ModelNotificationBadgeCount, DtoNotificationBadgeCount>();
            model.BadgeCount = dto.BadgeCount;

            return model;
        }

        /// <summary>
        /// Declared to return IList but builds a List, so callers see only the IList interface.
        /// Null or empty input gives an empty result.
        /// </summary>
        public static IList<ModelNotificationBadgeCount> ToModelCollection(this List<DtoNotificationBadgeCount> dtoList)
        {
            var modelList = new List<ModelNotificationBadgeCount>();
            if (dtoList == null || dtoList.Count == 0) { return modelList; }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        #endregion DtoNotificationBadgeCount >> model conversion

        #region model >> DtoNotificationDelete
        /// <summary>
        /// Copies the id collection onto the delete request as is, with no null replacement.
        /// </summary>
        public static DtoNotificationDelete ToDto(this ModelNotificationDelete model)
        {
            DtoNotificationDelete dto = model.ToBaseDto<DtoNotificationDelete, ModelNotificationDelete>();
            dto.NotificationIds = model.NotificationIds;
            return dto;
        }
        #endregion model >> DtoNotificationDelete

        #region model >> DtoNotificationId
        /// <summary>
        /// Same shape as the delete conversion: the base dto plus NotificationIds, assigned
        /// unchanged.
        /// </summary>
        public static DtoNotificationId ToDto(this ModelNotificationId model)
        {
            DtoNotificationId dto = model.ToBaseDto<DtoNotificationId, ModelNotificationId>();
            dto.NotificationIds = model.NotificationIds;
            return dto;
        }
        #endregion model >> DtoNotificationId

        #region model >> DtoNotificationUpdate
        /// <summary>
        /// Carries the ids to update plus the MarkAsUnRead flag. The dto receives both values
        /// unchanged.
        /// </summary>
        public static DtoNotificationUpdate ToDto(this ModelNotificationUpdate model)
        {
            DtoNotificationUpdate dto = model.ToBaseDto<DtoNotificationUpdate, ModelNotificationUpdate>();

            dto.MarkAsUnRead = model.MarkAsUnRead;
            dto.NotificationIdCollection = model.NotificationIdCollection;

            return dto;
        }
        #endregion model >> DtoNotificationUpdate
    }
}
