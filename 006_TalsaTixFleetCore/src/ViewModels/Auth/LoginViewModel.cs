/*
 * Drives the login screen. Prepare mirrors the names in ServerUrls.Collection into ServerNameList,
 * restores the saved server from user settings and starts an auto-login attempt in the background.
 * Login validates the credentials, decides whether local data must be cleared, and calls the
 * authentication manager. On success it routes to the first-login screen, or loads organisations
 * and asset permissions before opening the main navigation. Otherwise it shows a toast for the
 * result. IsWidgetVisible is shared state: it is hidden while a login runs, and it gates the terms
 * and forgot-password commands, so taps are ignored during a login.
 */
using System;
using System.Linq;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Validation.Validators;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Core.ViewModels.Auth
{
    public class LoginViewModel : BaseViewModel
    {
        private readonly IAuthenticationManager authenticationManager;
        private readonly IOrganisationManager orgManager;
        private readonly IEventManager eventManager;
        private readonly IAssetManager assetManager;
        private readonly IDriverManager driverManager;
        private readonly IDataManager dataManager;
        private readonly LoginValidator validator;
        private readonly IUserSettings userSettings;
        private readonly IApplicationConfiguration appConfigService;
        private readonly IUserInteraction userInteraction;
        /// <summary>
        /// Holds the same collection object as ServerUrls.Collection, so the CollectionChanged
        /// handler attached in Prepare sees later changes made through ServerUrls.
        /// </summary>
        private MvxObservableCollection<ModelServerEnvironment> serverUrlCollection;
        private bool isWidgetVisible;
        private bool rememberMe;
        /// <summary>
        /// Set in Login when the server, the user or a settings flag has changed, passed to
        /// authenticationManager.Login, and reset after every attempt, whether it succeeds, fails
        /// or throws.
        /// </summary>
        private bool mustClearData;
        private List<string> serverNameList;
        private string userName;
        private string password;
        private Server selectedServer;
        private readonly MvxAsyncCommand termsCommand;
        private readonly MvxAsyncCommand loginCommand;
        private readonly MvxAsyncCommand serversCommand;
        private readonly MvxAsyncCommand createAccountCommand;
        private readonly MvxAsyncCommand forgotPasswordCommand;
        private bool _isSignUpLinkVisible;
        private bool _isForgotPasswordLinkVisible;
        /// <summary>
        /// Starts true, so ShowServersAsync opens the server picker unless something turns this
        /// off.
        /// </summary>
        private bool _isServerListVisible = true;

        private readonly ModelServerEnvironment productionServerEnvironment = new ModelServerEnvironment
        {
            Name = "UK#LIGHT",
            FriendlyName = "TalsaTix Now",
            PeregrineUrl = "https://fleetmobileapi.example",
            PlatformType = CoreEnums.TalsaTixPlatformType.TalsaTixLight,
            MetaData = "#lightEnabled",
            IsDefault = false,
            EnvironmentName = "UK"

        };

        private readonly ModelServerEnvironment uatServerEnvironment = new ModelServerEnvironment
        {
            Name = "UAT#LIGHT",
            FriendlyName = "TalsaTix Now",
            PeregrineUrl = "https://fleetmobileapi.uat.example",
            PlatformType = CoreEnums.TalsaTixPlatformType.TalsaTixLight,
            MetaData = "#lightEnabled",
            IsDefault = false,
            EnvironmentName = "UAT"
        };

        private readonly ModelServerEnvironment intServerEnvironment = new ModelServerEnvironment
        {
            Name = "UK#LIGHT",
            FriendlyName = "TalsaTix Now",
            PeregrineUrl = "https://fleetmobileapi.int.example",
            PlatformType = CoreEnums.TalsaTixPlatformType.TalsaTixLight,
            MetaData = "#lightEnabled",
            IsDefault = false,
            EnvironmentName = "INT"
        };

        private readonly List<string> uatUserList = new List<string>
        {
            "reviewer@mail.example"
        };

        public LoginViewModel(IUserSettings userSettings,
                              IUserInteraction userInteraction,
                              IApplicationConfiguration appConfigService,
                              IAuthenticationManager authManager,
                              IOrganisationManager orgManager,
                              IEventManager eventManager,
                              IAssetManager assetManager,
                              IDriverManager driverManager,
                              IDataManager dataManager,
                              IMvxLogProvider logProvider,
                              IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            this.userSettings = userSettings;
            this.authenticationManager = authManager;
            this.orgManager = orgManager;
            this.eventManager = eventManager;
            this.assetManager = assetManager;
            this.driverManager = driverManager;
            this.dataManager = dataManager;
            validator = new LoginValidator();
            serverNameList = new List<string>();
            termsCommand = new MvxAsyncCommand(ShowTerms);
            serversCommand = new MvxAsyncCommand(ShowServersAsync);
            loginCommand = new MvxAsyncCommand(Login);
            createAccountCommand = new MvxAsyncCommand(OpenCreateAccountLink);
            forgotPasswordCommand = new MvxAsyncCommand(ShowForgotPassword);
            this.userInteraction = userInteraction;
            this.appConfigService = appConfigService;
        }

        #region Properties
        public string AppName
        {
            get => LanguageResolver.AppName;
        }

        public string AppVersion
        {
            get => LanguageResolver.LoginVersion + " " + appConfigService.GetShortVersion();
        }

        public string RememberMePlaceholder
        {
            get => LanguageResolver.RememberMe;
        }

        public bool IsWidgetVisible
        {
            get => isWidgetVisible;
            set
            {
                isWidgetVisible = value;
                RaisePropertyChanged(() => IsWidgetVisible);
            }
        }

        public List<string> ServerNameList
        {
            get => serverNameList;
            set
            {
                serverNameList = value;
                RaisePropertyChanged(() => ServerNameList);
            }
        }

        public string UserName
        {
            get => userName;
            set
            {
                // Trimming stores " bob " as "bob" before the case-insensitive comparison with the
                // saved username in Login. A null value would throw here.
                userName = value.Trim();
                RaisePropertyChanged(() => UserName);
            }
        }

        public string Password
        {
            get => password;
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool RememberMe
        {
            get => rememberMe;
            set
            {
                rememberMe = value;
                RaisePropertyChanged(() => RememberMe);
            }
        }

        public Server SelectedServer
        {
            get => selectedServer;
            set
            {
                selectedServer = value;
                RaisePropertyChanged(() => SelectedServer);
            }
        }

        public bool IsServerListVisible
        {
            get => _isServerListVisible;
            set
            {
                _isServerListVisible = value;
                RaisePropertyChanged(() => IsServerListVisible);
            }
        }

        public bool IsSignUpLinkVisible
        {
            get => _isSignUpLinkVisible;
            // SetProperty raises the change only when the value differs, unlike the setters above
            // that always notify.
            set => SetProperty(ref _isSignUpLinkVisible, value);

        }

        public bool IsForgotPasswordLinkVisible
        {
            get => _isForgotPasswordLinkVisible;
            set => SetProperty(ref _isForgotPasswordLinkVisible, value);
        }

        public ICommand TermsCommand => termsCommand;

        public ICommand LoginCommand => loginCommand;

        public ICommand ServersCommand => serversCommand;

        public ICommand CreateAccountCommand => createAccountCommand;

        public ICommand ForgotPasswordCommand => forgotPasswordCommand;

        #endregion
        #region Events

        #region Public
        public override void Prepare()
        {
            serverUrlCollection = ServerUrls.Collection;
            // Rebuilds ServerNameList on every add, remove or reset in the shared collection, so a
            // later server fetch updates the names without this view model asking.
            serverUrlCollection.CollectionChanged += (sender, args) =>
            {
                ServerNameList = serverUrlCollection.Select(pair => pair.Name).ToList();
            };
            // Also computed once now, because the handler fires only on later changes.
            ServerNameList = serverUrlCollection.Select(pair => pair.Name).ToList();
            // Runs before auto-login, so the saved server is already selected if auto-login fails
            // and the form is shown.
            CheckSettingsForServer();
            // The continuation runs only when CheckLoginStatusAsync faults. It clears the spinner
            // and shows the form again, because the faulted method never reached its own reset.
            Task.Run(CheckLoginStatusAsync).ContinueWith(t =>
            {
                IsLoading = false;
                SetWidgetsVisiblity(true);
                ErrorHandler.HandleError("Failed to auto login!", t.Exception, GetType().Name, nameof(Prepare));
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task Login()
        {
            UserInteraction.Vibrate();

            ValidationErrors?.Clear();
            // Validation results land in ValidationErrors and IsModelValid. ErrorsAsString turns
            // them into the toast text when the model is invalid.
            ValidateModel(validator, this);

            if (IsModelValid)
            {
                try
                {
                    IsLoading = true;
                    SetWidgetsVisiblity(false);

                    // Data is cleared when any of three things holds: the server name differs from
                    // the saved one, the username differs, or ServerChangedFromSettings is set.
                    // Both checks ignore case, so "UK" against a saved "uk" does not trigger it,
                    // while a switch of user does. Two null names count as equal.
                    if (!string.Equals(SelectedServer?.Name, userSettings.CurrentServer?.Name, StringComparison.InvariantCultureIgnoreCase)
                    || !string.Equals(UserName, userSettings.Username, StringComparison.InvariantCultureIgnoreCase) || userSettings.ServerChangedFromSettings)
                    {
                        mustClearData = true;
                    }

                    // mustClearData and the chosen environment go into the login call, so the
                    // manager handles the data clearing decided above.
                    var result = await authenticationManager.Login(UserName, Password, RememberMe, SelectedServer.ServerEnvironment, false, mustClearData, true).ConfigureAwait(false);
                    switch (result)
                    {
                        case CoreEnums.AuthenticateResultStatus.Success:
                            // Both fetch flags are raised before navigation, whichever screen
                            // comes next.
                            assetManager.ForceFetchAssets = true;
                            driverManager.ForceFetchDrivers = true;

                            // The same first-time branch appears in CheckLoginStatusAsync, so
                            // manual login and auto-login route a first-time user alike.
                            if (await authenticationManager.IsFirstTimeFor_17_15().ConfigureAwait(false))
                            {
                                await NavigationService.Navigate<FirstLoginViewModel>().ConfigureAwait(false);
                            }
                            else
                            {
                                await orgManager.LoadOrganisations(false, true).ConfigureAwait(false);

                                // Asset permissions are updated only when a selected organisation
                                // is loaded after the organisation fetch.
                                if (orgManager.LoadSelectedOrganisation() != null)
                                {
                                    await UpdateAssetPermissionsAsync();
                                }

                                await NavigationService.Navigate<NavigationViewModel>().ConfigureAwait(false);
                            }
                            break;
                        case CoreEnums.AuthenticateResultStatus.BadCredentials:
                            userInteraction.ToastErrorAlert(LanguageResolver.InvalidCredentials);
                            break;
                        case CoreEnums.AuthenticateResultStatus.Locked:
                            userInteraction.ToastErrorAlert(LanguageResolver.AccountLocked);
                            break;
                        // An expired account shows the same invalid-credentials message as bad
                        // credentials.
                        case CoreEnums.AuthenticateResultStatus.Expired:
                            userInteraction.ToastErrorAlert(LanguageResolver.InvalidCredentials);
                            break;
                        case CoreEnums.AuthenticateResultStatus.Inactive:
                            userInteraction.ToastErrorAlert(LanguageResolver.AccountUnverified);
                            break;
                        // No toast for these two results, but the form is still re-enabled by the
                        // check after the switch.
                        case CoreEnums.AuthenticateResultStatus.NotTrusted:
                        case CoreEnums.AuthenticateResultStatus.NotTrustedInsecure:
                            //Do Nothing
                            break;
                        default:
                            userInteraction.ToastErrorAlert(LanguageResolver.LoginConnectivityError);
                            break;
                    }

                    // Only Success leaves the form hidden, since navigation has already moved away
                    // from this screen.
                    if (result != CoreEnums.AuthenticateResultStatus.Success)
                    {
                        SetWidgetsVisiblity(true);
                    }

                    IsLoading = false;
                    mustClearData = false;
                }
                catch (Exception ex)
                {
                    // An exception re-enables input so the user can try again.
                    IsLoading = false;
                    SetWidgetsVisiblity(true);
                    mustClearData = false;
                    ErrorHandler.HandleError("Failed to login!", ex, GetType().Name, nameof(Login));
                }
            }
            else
            {
                // An invalid model never reaches the network. The user sees the joined validation
                // messages instead.
                userInteraction.ToastErrorAlert(ErrorsAsString());
            }

        }
        #endregion

        #region Private
        private async Task OpenCreateAccountLink()
        {
            UserInteraction.OpenLink("https://www.signup.example/");
        }

        /// <summary>
        /// Re-enables the form whenever the view goes away. Coming back after a navigation then
        /// finds inputs usable even though the success path hid them.
        /// </summary>
        public override void ViewDisappeared()
        {
            SetWidgetsVisiblity(true);
        }

        public async Task ShowTerms()
        {
            // While IsWidgetVisible is false, as during a login or auto-login, taps here are
            // silently ignored.
            if (IsWidgetVisible)
            {
                await NavigationService.Navigate<TermsViewModel>().ConfigureAwait(false);
            }
        }

        public async Task ShowForgotPassword()
        {
            if (IsWidgetVisible)
            {
                // A typed username is passed on so the next screen can start with it. With an
                // empty username, navigation happens without a parameter.
                if (string.IsNullOrEmpty(UserName))
                {
                    await NavigationService.Navigate<ForgotPasswordViewModel>().ConfigureAwait(false);
                }
                else
                {
                    await NavigationService.Navigate<ForgotPasswordViewModel, string>(UserName).ConfigureAwait(false);
                }
            }
        }

        public async Task ShowServersAsync()
        {
            if (IsServerListVisible)
            {
                // Waits for the picker to close and return a Server. A null result, as when it
                // closes without a choice, leaves SelectedServer unchanged.
                var result = await NavigationService.Navigate<LoginServersViewModel, Server, Server>(SelectedServer).ConfigureAwait(false);

                if (result != null)
                {
                    SelectedServer = result;
                }
            }
        }

        private async Task CheckLoginStatusAsync()
        {
            // Hides the form for the whole attempt. Only the failure branch shows it again,
            // because a successful attempt navigates away.
            IsLoading = true;
            SetWidgetsVisiblity(false);

            //Attempt Auto Login
            var loginResult = await authenticationManager.TryAutoLoginAsync(false).ConfigureAwait(false);
            if (loginResult == CoreEnums.AuthenticateResultStatus.Success)
            {
                if (await authenticationManager.IsFirstTimeFor_17_15().ConfigureAwait(false))
                {
                    await NavigationService.Navigate<FirstLoginViewModel>().ConfigureAwait(false);
                }
                else
                {
                    // A selected organisation that no longer validates gets an alert, with company
                    // or organisation wording depending on SharedContext.IsLight. The flow still
                    // goes on to permissions and navigation.
                    var isOrgValidated = await orgManager.ValidateSelectedOrganisationAsync(true).ConfigureAwait(false);
                    if (!isOrgValidated)
                    {
                        var removedOrganisationMessage = SharedContext.IsLight ? LanguageResolver.SelectedCompanyRemoved : LanguageResolver.SelectedOrgRemoved;
                        await userInteraction.AlertAsync(removedOrganisationMessage, LanguageResolver.PleaseNote, LanguageResolver.Ok);
                    }

                    await UpdateAssetPermissionsAsync();

                    await NavigationService.Navigate<NavigationViewModel>().ConfigureAwait(false);
                }
            }
            else
            {
                SetWidgetsVisiblity(true);
            }

            IsLoading = false;
        }

        private void CheckSettingsForServer()
        {
            if (!(userSettings.CurrentServer is null))
            {
                // A saved server fills SelectedServer only when nothing usable is selected yet, so
                // an existing choice with a name is never overwritten.
                if (SelectedServer is null || string.IsNullOrEmpty(SelectedServer.Name))
                {
                    SelectedServer = new Server(userSettings.CurrentServer);
                }
            }
        }

        private void SetWidgetsVisiblity(bool visible)
        {
            IsWidgetVisible = visible;
        }

        private string ErrorsAsString()
        {
            // Returns an empty string for null or empty errors. Otherwise it puts each message on
            // its own line, so "Required" and "Too short" become "Required" + NewLine + "Too
            // short".
            return ValidationErrors is null || ValidationErrors.Count <= 0 ? string.Empty : string.Join(Environment.NewLine, ValidationErrors.Select(item => item.ErrorMessage));
        }

        public string CreateAccountText => LanguageResolver.SignUp.ToUpper();

        #endregion

        #endregion
    }
}
