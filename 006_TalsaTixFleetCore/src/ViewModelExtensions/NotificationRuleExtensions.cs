/*
 * Maps notification rules between the API entity and the view model in both directions, with list
 * helpers that apply the single-item mappings lazily through Select. Each location collection on
 * the entity pairs with a Selected flag and a list on the view model. ToViewModel sets the flag
 * when the collection is non-empty, and ToEntity sends the list only when the flag is set. The
 * weekdays and the time window reach the entity only when MovementBetweenSelected is true.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using MvvmCross;

namespace TalsaTix.Fleet.Core.ViewModelExtensions
{
    public static class NotificationRuleExtensions
    {
        public static NotificationRuleViewModel ToViewModel(this NotificationRuleEntity entity)
        {
            // Built through the MvvmCross IoC container so its constructor dependencies are
            // injected; Mvx must be set up before this runs.
            var viewModel = Mvx.IoCConstruct<NotificationRuleViewModel>();
            viewModel.AssetIds = entity.AssetIds;
            viewModel.DriverIds = entity.DriverIds;
            viewModel.NotificationId = entity.NotificationId;
            viewModel.NotificationName = entity.NotificationName;
            // Enum.Parse is case-sensitive and throws if RuleType is null or names no
            // NotificationRuleType member.
            viewModel.RuleType = (CoreEnums.NotificationRuleType)System.Enum.Parse(typeof(CoreEnums.NotificationRuleType), entity.RuleType);
            // An empty collection sets the flag to false but still copies an empty list, while a
            // null collection leaves the list null.
            viewModel.LocationEntrySelected = entity.EntryLocationIdCollection != null && entity.EntryLocationIdCollection.Count > 0;
            viewModel.SelectedEntryLocations = entity.EntryLocationIdCollection?.ToList();
            viewModel.LocationExitSelected = entity.ExitLocationIdCollection != null && entity.ExitLocationIdCollection.Count > 0;
            viewModel.SelectedExitLocations = entity.ExitLocationIdCollection?.ToList();
            viewModel.LocationStartSelected = entity.StartedLocationIdCollection != null && entity.StartedLocationIdCollection.Count > 0;
            viewModel.SelectedStartLocations = entity.StartedLocationIdCollection?.ToList();
            viewModel.LocationStoppedSelected = entity.StoppedLocationIdCollection != null && entity.StoppedLocationIdCollection.Count > 0;
            viewModel.SelectedStopLocations = entity.StoppedLocationIdCollection?.ToList();
            viewModel.DurationAtLocationSelected = entity.DurationAtLocationIdCollection != null && entity.DurationAtLocationIdCollection.Count > 0;
            viewModel.SelectedDurationAtLocations = entity.DurationAtLocationIdCollection?.ToList();
            // Minutes become text for editing; ToEntity turns them back into a number through
            // ConvertInt32OrZero.
            viewModel.DurationAtLocationInMinutes = entity.DurationAtLocationInMinutes.ToString();
            viewModel.MovementBetweenSelected = entity.MovementBetweenSelected;
            viewModel.SelectedWeekDays = entity.DayOfWeekCollection;
            // Times are converted only when present; otherwise FromTime and ToTime keep whatever
            // the constructed view model already holds.
            if (entity.StartTime != null)
                viewModel.FromTime = entity.StartTime.ToDateTimeFromDateTimeString();
            if (entity.EndTime != null)
                viewModel.ToTime = entity.EndTime.ToDateTimeFromDateTimeString();
            viewModel.EventIds = entity.EventIds;
            return viewModel;
        }

        /// <summary>
        /// Only the single RecipientId is sent, and delivery is fixed to in-app with email off
        /// whatever the view model holds. Collections behind an unset flag are sent as null even if
        /// the view model still holds a list; for example, clearing LocationExitSelected drops the
        /// chosen exit locations.
        /// </summary>
        public static NotificationRuleEntity ToEntity(this NotificationRuleViewModel viewModel)
        =>
            new NotificationRuleEntity
            {
                AssetIds = viewModel.AssetIds,
                DriverIds = viewModel.DriverIds,
                EventIds = viewModel.EventIds,
                NotificationId = viewModel.NotificationId,
                NotificationName = viewModel.NotificationName,
                RuleType = viewModel.RuleType.ToString(),
                Recipients = new List<long>{ viewModel.RecipientId},
                Email = false,
                InApp = true,
                EntryLocationIdCollection = viewModel.LocationEntrySelected ? viewModel.SelectedEntryLocations : null,
                ExitLocationIdCollection = viewModel.LocationExitSelected ? viewModel.SelectedExitLocations : null,
                StartedLocationIdCollection = viewModel.LocationStartSelected ? viewModel.SelectedStartLocations : null,
                StoppedLocationIdCollection = viewModel.LocationStoppedSelected ? viewModel.SelectedStopLocations : null,
                DurationAtLocationIdCollection = viewModel.DurationAtLocationSelected ? viewModel.SelectedDurationAtLocations : null,
                DurationAtLocationInMinutes = viewModel.DurationAtLocationInMinutes.ConvertInt32OrZero(),
                MovementBetweenSelected = viewModel.MovementBetweenSelected,
                DayOfWeekCollection = viewModel.MovementBetweenSelected ? viewModel.SelectedWeekDays : null,
                StartTime = viewModel.MovementBetweenSelected ? viewModel.FromTime.DateTime.ToModelZonedDateTime() : null,
                EndTime = viewModel.MovementBetweenSelected ? viewModel.ToTime.DateTime.ToModelZonedDateTime() : null
            };

        /// <summary>
        /// Select is lazy, so each enumeration builds new view models through the IoC container;
        /// materialise the result once if it is enumerated more than once.
        /// </summary>
        public static IEnumerable<NotificationRuleViewModel> ToViewModels(this IList<NotificationRuleEntity> entities)
            => entities.Select(x => x.ToViewModel());

        /// <summary>
        /// Lazy as well; each enumeration builds fresh entity objects from the models.
        /// </summary>
        public static IEnumerable<NotificationRuleEntity> ToEntities(this IList<NotificationRuleViewModel> models)
            => models.Select(x => x.ToEntity());
    }
}
