/*
 * Validates the asset create/edit view model with FluentValidation before it is saved. Most rules
 * run only when the asset's fields have changed (IsAssetDirty). The IMEI and odometer rules run
 * only when the user may activate units, the device fields have changed and the asset is not yet
 * commissioned. The registration-number rule calls the asset manager asynchronously, so the
 * validator has to be run through FluentValidation's async path.
 */
using FluentValidation;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class CreateAssetValidator : AbstractValidator<CreateAssetViewModel>
    {
        public CreateAssetValidator()
        {
            // Stops each rule chain at its first failure, so an empty registration number never
            // reaches the uniqueness lookup.
            CascadeMode = CascadeMode.StopOnFirstFailure;

            RuleFor(vm => vm.Icon)
                .NotEmpty().WithMessage(LanguageResolver.FieldRequired)
                .When(vm => vm.Asset.IsAssetDirty);

            RuleFor(vm => vm.Name)
                .NotEmpty().WithMessage(LanguageResolver.FieldRequired)
                .When(vm => vm.Asset.IsAssetDirty);

            RuleFor(vm => vm.SiteId)
                .NotEqual(default(long)).WithMessage(LanguageResolver.FieldRequired)
                .When(vm => vm.Asset.IsAssetDirty);

            RuleFor(vm => vm.AssetType)
                .NotNull().WithMessage(LanguageResolver.FieldRequired)
                .When(vm => vm.Asset.IsAssetDirty);

            RuleFor(vm => vm.RegistrationNo)
                .NotEmpty().WithMessage(LanguageResolver.FieldRequired)
                .WithName("RegistrationNo")
                .When(vm => vm.Asset.IsAssetDirty)
                .MustAsync(CheckUniqueRegistrationNumberAsync).WithMessage(LanguageResolver.RegNumberNotUnique).WithName(x => "RegistrationNo")
                .When(vm => vm.Asset.IsAssetDirty)
                .Length(0, 15).WithMessage(LanguageResolver.RegistrationNumberMaxLength);

            // With UseValidationValues off, a VIN that is entered must be 11 to 17 characters
            // long; an empty VIN is skipped.
            RuleFor(vm => vm.VinNumber)
                .MinimumLength(11).WithMessage(LanguageResolver.FieldMinValue)
                .Unless(vm => string.IsNullOrEmpty(vm.VinNumber))
                .When(vm => vm.Asset.IsAssetDirty && !vm.UseValidationValues);

            RuleFor(vm => vm.VinNumber)
                 .MaximumLength(17).WithMessage(LanguageResolver.FieldMaxValue)
                 .Unless(vm => string.IsNullOrEmpty(vm.VinNumber))
                 .When(vm => vm.Asset.IsAssetDirty && !vm.UseValidationValues);

            // With UseValidationValues on, the single-argument Length requires an exact length
            // equal to VINNumberValidation.MaximumLength, or 0 when no configuration is set.
            RuleFor(vm => vm.VinNumber)
              .Length(vm => vm.VINNumberValidation != null ? vm.VINNumberValidation.MaximumLength : 0).WithMessage(LanguageResolver.FieldMaxVinNumberELD)
              .Unless(vm => string.IsNullOrEmpty(vm.VinNumber))
              .When(vm => vm.Asset.IsAssetDirty && vm.UseValidationValues);

            // Fleet number bounds come from FleetNumberValidation and fall back to 0 when it is
            // null.
            RuleFor(vm => vm.FleetNumber)
              .Length(vm => vm.FleetNumberValidation != null ? vm.FleetNumberValidation.MinimumLength : 0, vm => vm.FleetNumberValidation != null ? vm.FleetNumberValidation.MaximumLength : 0).WithMessage(LanguageResolver.FieldMaxMinFleetNumberELD)
              .When(vm => vm.Asset.IsAssetDirty && vm.UseValidationValues);

            // Checks that the IMEI is present, then that it has exactly 15 characters, then that
            // it passes the checksum.
            RuleFor(vm => vm.Imei)
             .NotEmpty().WithMessage(LanguageResolver.FieldRequired)
             .Must(x => x.Length == 15).WithMessage(LanguageResolver.IMEINumberRequired)
             .Must(IsValidImeiNumber).WithMessage(LanguageResolver.IMEINumberMustBeValid)
             .When(vm => vm.Permissions[CorePermissions.CanActivateUnit.Id] && vm.Asset.IsAssetDeviceDirty && !vm.Asset.IsCommissioned);

            // The odometer must parse as a decimal under the invariant culture with
            // NumberStyles.Any, so "1,234.5" passes and an empty value fails.
            RuleFor(vm => vm.Asset.OdometerValue)
            .Must(CheckIsNumber).WithMessage(LanguageResolver.FieldNumberRequired)
            .When(vm => vm.Permissions[CorePermissions.CanActivateUnit.Id] && vm.Asset.IsAssetDeviceDirty && !vm.Asset.IsCommissioned);
        }

        /// <summary>
        /// In edit mode, a registration number equal to the original one, ignoring case, passes
        /// without a server call. Otherwise the manager checks it against the current asset id.
        /// </summary>
        private async Task<bool> CheckUniqueRegistrationNumberAsync(CreateAssetViewModel viewModel, string registrationNo, CancellationToken cancellationToken)
        {
            if (viewModel.EditMode)
            {
                if (string.Equals(registrationNo, viewModel.OriginalRegNumber, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return await IsRegNumberUniqueAsync(viewModel.Asset.AssetId, registrationNo).ConfigureAwait(false);
        }

        private async Task<bool> IsRegNumberUniqueAsync(long assetId, string registrationNo)
        {
            // Blank or whitespace numbers count as unique, so the empty case is left to NotEmpty.
            bool isCountNull = true;

            if (!string.IsNullOrWhiteSpace(registrationNo))
            {
                // The manager is resolved from the MvvmCross container on each call, not injected.
                isCountNull = await Mvx.Resolve<IAssetManager>().IsAssetRegNumberUnique(assetId, registrationNo).ConfigureAwait(false);
            }

            return isCountNull;
        }

        private bool CheckIsNumber(CreateAssetViewModel viewModel, string odometer)
        {
            decimal result;
            return !string.IsNullOrEmpty(odometer) && decimal.TryParse(odometer, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Luhn check on a 15-digit IMEI. Every second digit, starting with the second, is doubled.
        /// The digits of each resulting value are summed, and the total must be a multiple of 10.
        /// For example, a 7 in the second position becomes 14 and adds 1+4=5.
        /// </summary>
        private bool IsValidImeiNumber(string imeiNumber)
        {
            try
            {
                if (imeiNumber.Length == 15)
                {
                    int[] imeiNumberArray = new int[imeiNumber.Length];
                    int totalSum;
                    for (int i = 0; i < imeiNumber.Length; i++)
                    {
                        // A non-digit character makes int.Parse throw, which the catch turns into
                        // false.
                        imeiNumberArray[i] = int.Parse(imeiNumber.Substring(i, 1));
                    }

                    for (int j = 1; j < imeiNumber.Length; j += 2)
                    {
                        imeiNumberArray[j] = imeiNumberArray[j] * 2;
                    }

                    totalSum = 0;

                    foreach (int intImei in imeiNumberArray)
                    {
                        for (int k = 0; k < intImei.ToString().Length; k++)
                        {
                            totalSum += int.Parse(intImei.ToString().Substring(k, 1));
                        }
                    }

                    if (totalSum % 10 == 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                // Null input or a parse failure lands here and counts as invalid, not as an error.
                return false;
            }
        }
    }
}
