/*
 * Drives the forgot-password screen. The user name arrives as the navigation parameter and is
 * trimmed on every set. SendEmailCommand runs SendEmail, which validates this view model with
 * ForgotPasswordValidator, publishes the errors, and only on a valid form asks the user manager to
 * send the email. A success alert closes the screen once dismissed, while any exception shows a
 * four-second error toast instead.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Fleet.Core.Validation.Validators;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Mobile.Fleet.WebApi.Client;


namespace TalsaTix.Fleet.Core.ViewModels.Auth
{
    public class ForgotPasswordViewModel: BaseViewModel<string>
    {
        private string _userName;
        private readonly MvxAsyncCommand _sendEmailCommand;
        private readonly IValidateRequest _validateRequest;
        private readonly IUserManager _userManager;

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public bool Test
        {
            get;
            set;
        }

        public ForgotPasswordViewModel(IValidateRequest validateRequest, IUserManager userManager, IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _validateRequest = validateRequest;
            NavbarTitle = LanguageResolver.ForgotPasswordTitle;
            // A null canExecute leaves the command always enabled, and false for concurrent
            // execution means repeated taps do not start a second send while one is still running.
            _sendEmailCommand = new MvxAsyncCommand(SendEmail, null, false);
            _userManager = userManager;
        }

        public override Task Initialize()
        {
            // Prefills the field with the name passed in by the navigating screen, going through
            // the setter so it is trimmed.
            UserName = NavigationParameter;
            return base.Initialize();
        }

        public string UserName
        {
            get => _userName;
            set
            {
                // The null-conditional keeps null as null, while "  bob " is stored as "bob", so
                // what is validated and sent has no surrounding spaces.
                _userName = value?.Trim();
                RaisePropertyChanged(() => UserName);
            }
        }

        public ICommand SendEmailCommand
        {
            get { return _sendEmailCommand; }
        }

        public async Task SendEmail()
        {
            var validFormResult = _validateRequest.Validate<ForgotPasswordViewModel, ForgotPasswordValidator>(this, true);

            // Errors is replaced on every attempt, before the IsValid check, so the view always
            // shows the latest validation result.
            Errors = validFormResult.Errors;
            if (validFormResult.IsValid)
            {               
                try
                {
                    IsLoading = true;
                    
                    await _userManager.SendForgotPasswordEmailAsync(UserName);
                    IsLoading = false;
                    // The close runs in the alert's callback, so the screen stays open until the
                    // user acknowledges the message.
                    UserInteraction.Alert(String.Format(LanguageResolver.ForgotPasswordSuccessMessage, UserName), 
                        async () => await NavigationService.Close(this),
                        LanguageResolver.ForgotPasswordSuccessTitle,LanguageResolver.Ok);

                }
                catch (Exception )
                {
                    // IsLoading is cleared on the failure path too, so the spinner never outlives
                    // the request.
                    IsLoading = false;
                    UserInteraction.ToastErrorAlert("Failed to send forgot password mail.", 4000);
                }

            }
        }
    }
}
