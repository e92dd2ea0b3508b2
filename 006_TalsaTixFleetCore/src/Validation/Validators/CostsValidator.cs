/*
 * Checks that a cost entry has a date, a time, a parseable amount, a type and an asset, and
 * reports the same field-required message for each failure.
 */
using System.Globalization;
using System.Linq;
using FluentValidation;
using FluentValidation.Validators;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class CostsValidator : AbstractValidator<CostsViewModel>
    {
        public CostsValidator()
        {
            CascadeMode = CascadeMode.Stop;
            RuleFor(vm => vm.TransactionDate).NotEmpty().WithMessage(LanguageResolver.FieldRequired);
            RuleFor(vm => vm.TransactionTime).NotNull().WithMessage(LanguageResolver.FieldRequired);
            // The amount arrives as text, so a parse check stands in for a numeric rule; an
            // unparseable amount shows the field-required message too.
            RuleFor(vm => vm.TransactionAmount).Must(CheckTransactionAmount).WithMessage(LanguageResolver.FieldRequired);
            RuleFor(vm => vm.TransactionType).NotEmpty().WithMessage(LanguageResolver.FieldRequired);
            RuleFor(vm => vm.AssetId).NotEmpty().WithMessage(LanguageResolver.FieldRequired);
        }

        /// <summary>
        /// Accepts the amount only if it is non-empty and parses as a decimal under invariant
        /// culture with any number style. A comma is then a thousands separator, so "12.50" passes
        /// as 12.5 and "12,50" also passes, as 1250.
        /// </summary>
        private bool CheckTransactionAmount(CostsViewModel viewModel, string transactionAmount)
        {

            if (!string.IsNullOrEmpty(transactionAmount) && decimal.TryParse(transactionAmount,
                    NumberStyles.Any, CultureInfo.InvariantCulture, out var amount))
            {
                return true;
                
            }
            return false;
        }
    }
}
