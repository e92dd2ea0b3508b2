/*
 * Validates a fuel purchase entry. Purchase date, odometer, volume and asset must be non-empty,
 * the purchase time must not be null, and the transaction amount must parse as a decimal. Every
 * failure reports the generic field-required message.
 */
using System.Globalization;
using FluentValidation;
using FluentValidation.Results;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Language;
using System.Linq;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class FuelPurchaseValidator : AbstractValidator<FuelPurchaseViewModel>
    {
        public FuelPurchaseValidator()
        {
            CascadeMode = CascadeMode.StopOnFirstFailure;

            RuleFor(vm => vm.PurchaseDate).NotEmpty().WithMessage(LanguageResolver.FieldRequired);

            RuleFor(vm => vm.PurchaseTime).NotNull().WithMessage(LanguageResolver.FieldRequired);

            RuleFor(vm => vm.TransactionCurrencyValue).Must(CheckTransactionAmount).WithMessage(LanguageResolver.FieldRequired);

            RuleFor(vm => vm.OdometerValue).NotEmpty().WithMessage(LanguageResolver.FieldRequired);
            
            RuleFor(vm => vm.VolumeString).NotEmpty().WithMessage(LanguageResolver.FieldRequired);

            RuleFor(vm => vm.AssetId).NotEmpty().WithMessage(LanguageResolver.FieldRequired);
        }

        /// <summary>
        /// Passes when the text is non-empty and parses as a decimal under the invariant culture
        /// with NumberStyles.Any; the parsed value itself is discarded. Thousands separators and
        /// signs are allowed, so '1,234.5' and '-3' pass, and '12,50' is read as 1250.
        /// </summary>
        private bool CheckTransactionAmount(FuelPurchaseViewModel viewModel, string transactionAmount)
        {
            if (!string.IsNullOrEmpty(transactionAmount) &&
                decimal.TryParse(transactionAmount, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                return true;

            return false;
        }

    }
}
