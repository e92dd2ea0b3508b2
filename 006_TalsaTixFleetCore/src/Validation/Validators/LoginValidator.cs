/*
 * Validates the login form: the user name must be present and an email address, the password must
 * be present, and the chosen server must exist and have a name. Each failure carries its own
 * localized message.
 */
using System;
using FluentValidation;
using FluentValidation.Results;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.Validation.Validators
{
    public class LoginValidator : AbstractValidator<LoginViewModel>
    {
        public LoginValidator()
        {
            RuleFor(registration => registration.UserName).NotEmpty().WithMessage(LanguageResolver.LoginNoUsernameError);

            // A blank user name is passed on as null, which FluentValidation's email check
            // accepts, so a blank field reports only the missing-username error above.
            RuleFor(registration => string.IsNullOrEmpty(registration.UserName) ? null : registration.UserName).EmailAddress()
                .WithMessage(LanguageResolver.LoginInvalidEmailError);

            RuleFor(registration => registration.Password).NotEmpty().WithMessage(LanguageResolver.LoginNoPasswordError);

            RuleFor(registration => registration.SelectedServer).Must(ValidServerSelection)
                .WithMessage(LanguageResolver.LoginNoServerSelectedError);
        }

        private bool ValidServerSelection(Server server)
        {
            return server != null && !String.IsNullOrEmpty(server.Name);
        }

    }
}
