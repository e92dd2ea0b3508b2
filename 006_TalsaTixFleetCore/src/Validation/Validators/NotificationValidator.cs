/*
 * Validates a notification rule form with one FluentValidation rule per field group, and all rules
 * run, so every failing field gets its message. Most checks are conditional: a location or
 * duration checkbox passes when unticked and needs at least one chosen item when ticked, and the
 * asset list is required only in the light context. Several checks ignore the property value and
 * read a validity flag that the view model computes itself. For those checks, the property named
 * in RuleFor mostly decides which field the error is attached to.
 */
using System;
using System.Collections.Generic;
using FluentValidation;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class NotificationValidator : AbstractValidator<NotificationRuleViewModel>
    {
        public NotificationValidator()
        {
            RuleFor(x => x.NotificationName)
                .NotEmpty()
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.AssetAndDriverIds)
                .Must(AssetsOrDriversSelectionValid)
                .WithMessage(LanguageResolver.AssetsOrDriversRequired);

            RuleFor(x => x.AssetIds)
                .Must(AssetsOnlyValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.EventIds)
                .Must(EventsValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.LocationEntrySelected)
                .Must(LocationEntrySelectionValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.LocationExitSelected)
                .Must(LocationExitSelectionValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.LocationStartSelected)
                .Must(LocationStartSelectionValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.LocationStoppedSelected)
                .Must(LocationStopSelectionValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.DurationAtLocationInMinutes)
                .Must(DurationAtLocationTimeValid)
                .WithMessage(LanguageResolver.FieldRequired5To3600);

            RuleFor(x => x.DurationAtLocationSelected)
                .Must(DurationAtLocationSelectionValid)
                .WithMessage(LanguageResolver.FieldRequired);

            RuleFor(x => x.MovementBetweenSelected)
                .Must(MovementBetweenSelectionValid)
                .WithMessage(LanguageResolver.WeekdaySelectionRequired);
        }

        /// <summary>
        /// The asset list is required only when SharedContext.IsLight is true; otherwise the rule
        /// always passes. When IsLight is true, the list must be non-null for Count to be read.
        /// </summary>
        private bool AssetsOnlyValid(NotificationRuleViewModel rule, List<long> assetIds)
        {
            return !rule.SharedContext.IsLight || assetIds.Count > 0;
        }

        private bool EventsValid(NotificationRuleViewModel rule, List<long> eventIds)
        {
            return !rule.IsEventSelectionInvalid;
        }

        /// <summary>
        /// An unticked box passes whatever the list holds, and a ticked box with an empty
        /// SelectedEntryLocations fails. The exit, start, stop and duration-at-location checks
        /// below follow the same pattern with their own lists.
        /// </summary>
        private bool LocationEntrySelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !selected || rule.SelectedEntryLocations.Count > 0;
        }

        private bool LocationExitSelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !selected || rule.SelectedExitLocations.Count > 0;
        }

        private bool LocationStartSelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !selected || rule.SelectedStartLocations.Count > 0;
        }

        private bool LocationStopSelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !selected || rule.SelectedStopLocations.Count > 0;
        }

        private bool DurationAtLocationSelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !selected || rule.SelectedDurationAtLocations.Count > 0;
        }

        /// <summary>
        /// The text must be non-blank before the view model's own IsDurationAtLocationTimeValid is
        /// consulted, so a blank value fails whatever that method would report.
        /// </summary>
        private bool DurationAtLocationTimeValid(NotificationRuleViewModel rule, string value)
        {
            return !String.IsNullOrWhiteSpace(value) && rule.IsDurationAtLocationTimeValid();
        }

        private bool MovementBetweenSelectionValid(NotificationRuleViewModel rule, bool selected)
        {
            return !rule.IsMovementBetweenSelectionInvalid;
        }

        private bool AssetsOrDriversSelectionValid(NotificationRuleViewModel rule, IEnumerable<long> assetAnddriverIds)
        {
            return rule.IsAssetsAndDriversSelectionValid;
        }
    }
}
