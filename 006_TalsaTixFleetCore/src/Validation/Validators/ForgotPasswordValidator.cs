/*
 * Checks a forgot-password form: the user name must be present and must be an email address, and
 * each rule reports its own localized message from LanguageResolver.
 */
using FluentValidation;
using FluentValidation.Results;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Core.ViewModels.Common;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class ForgotPasswordValidator : AbstractValidator<ForgotPasswordViewModel>
    {
        public ForgotPasswordValidator()
        {
            RuleFor(vm => vm.UserName).NotEmpty().WithMessage(LanguageResolver.FieldRequired);

            RuleFor(vm => vm.UserName).EmailAddress().WithMessage(LanguageResolver.LoginInvalidEmailError);
        }
    }
}
