/*
 * Builds a NotificationRuleDirtyCheckModel from the rule editor, so a change anywhere in the rule
 * alters the hash that BaseDirtyCheckModel computes from its JSON. The id lists, the time window,
 * the day flags, the location trigger flags with their location lists and the duration are all
 * taken as they stand in the view model.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class NotificationRuleDirtyCheckModelExtensions
    {
        /// <summary>
        /// Snapshot of the rule being edited: its name, who and what it covers, when it applies and its locations.
        /// </summary>
        public static NotificationRuleDirtyCheckModel CreateCheckModel(this NotificationRuleViewModel vm)
        {
            // The id lists go into the JSON in their stored order, so the same ids in another
            // order hash differently.
            return new NotificationRuleDirtyCheckModel()
            {
                NotificationName = vm.NotificationName,
                RuleType = vm.RuleType,
                AssetIds = vm.AssetIds,
                DriverIds = vm.DriverIds,
                EventIds = vm.EventIds,
                FromTime = vm.FromTime,
                ToTime = vm.ToTime,
                Days = new[] { vm.MondaySelected, vm.TuesdaySelected, vm.WednesdaySelected, vm.ThursdaySelected, vm.FridaySelected, vm.SaturdaySelected, vm.SundaySelected },
                MovementBetweenSelected = vm.MovementBetweenSelected,
                LocationEntrySelected = vm.LocationEntrySelected,
                LocationExitSelected = vm.LocationExitSelected,
                LocationStartSelected = vm.LocationStartSelected,
                LocationStoppedSelected = vm.LocationStoppedSelected,
                DurationAtLocationSelected = vm.DurationAtLocationSelected,
                SelectedEntryLocations = vm.SelectedEntryLocations,
                SelectedExitLocations = vm.SelectedExitLocations,
                SelectedStartLocations = vm.SelectedStartLocations,
                SelectedStopLocations = vm.SelectedStopLocations,
                SelectedDurationAtLocations = vm.SelectedDurationAtLocations,
                DurationAtLocationInMinutes = vm.DurationAtLocationInMinutes
            };
        }

        [Serializable]
        public class NotificationRuleDirtyCheckModel : BaseDirtyCheckModel
        {
            public string NotificationName { get; set; }
            public CoreEnums.NotificationRuleType RuleType { get; set; }
            public List<long> AssetIds { get; set; }
            public List<long> DriverIds { get; set; }
            public List<long> EventIds { get; set; }
            /// <summary>
            /// FromTime and ToTime are full DateTimeOffset values, so a change to the date or the
            /// offset also changes the hash, not only a change to the time of day.
            /// </summary>
            public DateTimeOffset FromTime { get; set; }
            public DateTimeOffset ToTime { get; set; }
            /// <summary>
            /// Holds seven flags, Monday first and Sunday last, in the order CreateCheckModel
            /// builds them; their position is part of the hash, e.g. only Monday selected
            /// serialises as [true,false,false,false,false,false,false].
            /// </summary>
            public bool[] Days { get; set; }
            public bool MovementBetweenSelected { get; set; }
            public bool LocationEntrySelected { get; set; }
            public bool LocationExitSelected { get; set; }
            public bool LocationStartSelected { get; set; }
            public bool LocationStoppedSelected { get; set; }
            public bool DurationAtLocationSelected { get; set; }
            public List<long> SelectedEntryLocations { get; set; }
            public List<long> SelectedExitLocations { get; set; }
            public List<long> SelectedStartLocations { get; set; }
            public List<long> SelectedStopLocations { get; set; }
            public List<long> SelectedDurationAtLocations { get; set; }
            /// <summary>
            /// Kept as text, as in the view model, so "30" and "030" count as different snapshots.
            /// </summary>
            public string DurationAtLocationInMinutes { get; set; }
        }
    }
}
