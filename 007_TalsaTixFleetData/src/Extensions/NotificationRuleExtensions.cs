/*
 * Converts notification rules between the stored entity form and the web API client model, in both
 * directions, for single items or lists. The entity holds ids as longs and the rule type as a
 * string, while the model holds ids as strings and the type as an enum. Movement alert settings
 * are flat day and time fields on the entity but a list of alerts on the model, gated by the
 * entity's MovementBetweenSelected flag.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Fleet.Common;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;

namespace TalsaTix.Fleet.Data.Extensions
{
    public static class NotificationRuleExtensions
    {
        /// <summary>
        /// Maps a stored rule to the web service model. As in ToEntity, a null id list stays
        /// null.
        /// </summary>
        public static ModelNotificationRule ToApiClientModel(this NotificationRuleEntity entity)
        {
            // Used as the fallback when the stored rule type is null or empty, so a rule saved
            // without a type comes back as DurationWithinLocation.
            var ruleType = CoreEnums.NotificationRuleType.DurationWithinLocation;

            // Enum.Parse is case-sensitive and throws ArgumentException for text that names no
            // member, so the stored string must match what ToEntity wrote. A false
            // MovementBetweenSelected yields a null collection even when the day and time fields
            // hold values.
            return new ModelNotificationRule
            {
                AssetIds = entity.AssetIds?.Select(x => x.ToString()).ToList(),
                DriverIds = entity.DriverIds?.Select(x => x.ToString()).ToList(),
                EventIds = entity.EventIds?.Select(x => x.ToString()).ToList(),
                Recipients = entity.Recipients,
                NotificationId = entity.NotificationId,
                NotificationName = entity.NotificationName,
                RuleType = !string.IsNullOrEmpty(entity.RuleType)
                    ? (CoreEnums.NotificationRuleType)System.Enum.Parse(typeof(CoreEnums.NotificationRuleType), entity.RuleType)
                    : ruleType,
                Email = entity.Email,
                InApp = entity.InApp,
                EntryLocationIdCollection = entity.EntryLocationIdCollection,
                ExitLocationIdCollection = entity.ExitLocationIdCollection,
                StartedLocationIdCollection = entity.StartedLocationIdCollection,
                StoppedLocationIdCollection = entity.StoppedLocationIdCollection,
                DurationAtLocationIdCollection = entity.DurationAtLocationIdCollection,
                DurationAtLocationInMinutes = entity.DurationAtLocationInMinutes,
                MovementAlertCollection = !entity.MovementBetweenSelected ? null : new List<ModelMovementAlertNotification>
                {
                    new ModelMovementAlertNotification
                    {
                        // The three flat entity fields become the single alert, and ToEntity reads
                        // that first alert back into the same fields.
                        DayOfWeekCollection = entity.DayOfWeekCollection,
                        StartTime = entity.StartTime,
                        EndTime = entity.EndTime
                    }
                }
            };
        }

        public static NotificationRuleEntity ToEntity(this ModelNotificationRule model)
        {
            // This is true only for a non-null, non-empty collection. An empty list is treated
            // like null, and the day and time fields then become null.
            var movementBetweenSelected = model.MovementAlertCollection != null && model.MovementAlertCollection.Count > 0;
            // long.Parse throws FormatException on a non-numeric id and OverflowException beyond
            // the long range, so "12" becomes 12 but "abc" fails the whole conversion. Only the
            // first alert is stored, and any further alerts are dropped.
            return new NotificationRuleEntity
            {
                AssetIds = model.AssetIds?.Select(x => long.Parse(x)).ToList(),
                DriverIds = model.DriverIds?.Select(x => long.Parse(x)).ToList(),
                EventIds = model.EventIds?.Select(x => long.Parse(x)).ToList(),
                NotificationId = model.NotificationId,
                NotificationName = model.NotificationName,
                RuleType = model.RuleType.ToString(),
                Recipients = model.Recipients,
                Email = model.Email,
                InApp = model.InApp,
                EntryLocationIdCollection = model.EntryLocationIdCollection,
                ExitLocationIdCollection = model.ExitLocationIdCollection,
                StartedLocationIdCollection = model.StartedLocationIdCollection,
                StoppedLocationIdCollection = model.StoppedLocationIdCollection,
                DurationAtLocationIdCollection = model.DurationAtLocationIdCollection,
                DurationAtLocationInMinutes = model.DurationAtLocationInMinutes,
                MovementBetweenSelected = movementBetweenSelected,
                DayOfWeekCollection = movementBetweenSelected ? model.MovementAlertCollection.First().DayOfWeekCollection : null,
                StartTime = movementBetweenSelected ? model.MovementAlertCollection.First().StartTime : null,
                EndTime = movementBetweenSelected ? model.MovementAlertCollection.First().EndTime : null
            };
        }

        /// <summary>
        /// List order is kept. A null list makes Select throw ArgumentNullException, and a null
        /// element fails with NullReferenceException when its fields are read.
        /// </summary>
        public static List<ModelNotificationRule> ToApiClientModels(this List<NotificationRuleEntity> entities)
        {
            return entities.Select(x => x.ToApiClientModel()).ToList();
        }

        /// <summary>
        /// Behaves like ToApiClientModels in the other direction, and any id that long.Parse
        /// rejects aborts the whole list.
        /// </summary>
        public static List<NotificationRuleEntity> ToEntities(this List<ModelNotificationRule> models)
        {
            return models.Select(x => x.ToEntity()).ToList();
        }
    }
}
