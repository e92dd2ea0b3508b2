/*
 * Backs the modal main menu. It loads the driver profile through IMainMenuService and exposes the
 * name, organisation, image and a translated app list for binding. Each command becomes a popup or
 * a Shell navigation. InitializeAsync is the entry point: it fetches the profile once per
 * signed-in account, and the _userInfoLoaded flag, reset on sign-out or an account mismatch,
 * decides when to fetch again. Setting DriverInfo refreshes every dependent property and rebuilds
 * the menu list, and a language change re-raises MenuList so its names are translated again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ValroLio.Authentication.Api.Client;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.Services;
using ValroLio.Mobile.MainMenu.Configuration;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Timers;

namespace ValroLio.Mobile.MainMenu.ViewModels;

public abstract partial class MainMenuViewModelBase : ObservableObject, IMainMenuViewModel
{
    private readonly IAuthenticationManager _authenticationManager;
    private readonly ILanguageService _languageService;
    private readonly ILogger<MainMenuViewModelBase> _logger;
    private readonly IMainMenuService _mainMenuService;
    private readonly IPopupService _popupService;
    private readonly MenuPageOptions _menuPageOptions;
    private readonly ICoreContext _context;
    private readonly IGlobalPreferences _preferences;
    private DriverProfileDto? _driverInfo;
    /// <summary>
    /// Starts empty, so MenuList yields no items until DriverInfo has been set once.
    /// </summary>
    private ObservableCollection<MobileAppMenuItemDto> _menuItems;
    /// <summary>
    /// Guards InitializeAsync against refetching. It is set only after a fetch attempt finishes
    /// without throwing, so a failed load is retried on the next call.
    /// </summary>
    private bool _userInfoLoaded;

    /// <summary>
    /// Subclasses supply this and OrganisationId; they are passed as the entity and group ids of
    /// the profile request.
    /// </summary>
    public abstract long DriverId { get; }

    public abstract long OrganisationId { get; }

    public abstract string AppScheme { get; }

    protected MainMenuViewModelBase(IAuthenticationManager authenticationManager,
        IPopupService popupService,
        ILanguageService languageService,
        IMainMenuService mainMenuService,
        ILogger<MainMenuViewModelBase> logger,
        IOptions<MenuPageOptions> menuPageOptions,
        ICoreContext context,
        IGlobalPreferences preferences)
    {
        CloseCommand = new AsyncRelayCommand(CloseMenu);
        SignOutCommand = new AsyncRelayCommand(SignOutCommandHandler);
        AboutCommand = new AsyncRelayCommand(AboutCommandHandler);
        SupportCommand = new AsyncRelayCommand(SupportCommandHandler);
        SettingsCommand = new AsyncRelayCommand(SettingsCommandHandler);
        AppNotInstalledCommand = new AsyncRelayCommand(AppNotInstalledCommandHandler);
        MoreItemSelectedCommand = new AsyncRelayCommand(MoreSelectedCommandHandler);
        CurrentAppSelectedCommand = new AsyncRelayCommand(CurrentAppSelectedCommandHandler);

        _popupService = popupService;
        _authenticationManager = authenticationManager;
        _languageService = languageService;
        _mainMenuService = mainMenuService;
        _menuPageOptions = menuPageOptions.Value;
        _logger = logger;
        _menuItems = [];
        _preferences = preferences;
        _context = context;


        // Re-raising MenuList on a language change makes bound views call its getter, which
        // re-translates every display name.
        _languageService.LanguageChanged += _languageService_LanguageChanged;


    }

    public IAsyncRelayCommand AboutCommand { get; }
    public IAsyncRelayCommand AppNotInstalledCommand { get; }
    public IAsyncRelayCommand MoreItemSelectedCommand { get; }
    public IAsyncRelayCommand CurrentAppSelectedCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }

    public string DriverImageUri
    {
        get { return DriverInfo?.UserImage; }
        // Assignments are ignored; the value is always read from DriverInfo.
        set { }
    }

    public virtual DriverProfileDto DriverInfo
    {
        get => _driverInfo;
        set
        {
            SetProperty(ref _driverInfo, value);
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(OrganisationName));
            OnPropertyChanged(nameof(DriverImageUri));
            // The list is rebuilt from the profile's available apps on every assignment, replacing
            // the previous menu entirely.
            MenuList = new ObservableCollection<MobileAppMenuItemDto>(_driverInfo.AvailableApps);
        }
    }

    public ObservableCollection<MobileAppMenuItemDto> MenuList
    {
        // Each read builds a new collection from _menuItems and writes the translation of each
        // item's Name into its DisplayName, so the result reflects the current language.
        get
        {
            var result = new ObservableCollection<MobileAppMenuItemDto>(_menuItems);
            foreach (var menuItem in result)
            {
                menuItem.DisplayName = _languageService.Translate(menuItem.Name);
            }
            return result;
        }
        set => SetProperty(ref _menuItems, value);
    }
    public string Name
    {
        get
        {
            // With no profile loaded this yields a single space, because each null-conditional
            // part contributes an empty string.
            return DriverInfo?.FirstName + " " + DriverInfo?.LastName;
        }
        set { }
    }

    public string OrganisationName
    {
        get { return DriverInfo?.OrganisationName; }
        set { }
    }

    public IAsyncRelayCommand SettingsCommand { get; }

    public IAsyncRelayCommand SignOutCommand { get; }

    public IAsyncRelayCommand SupportCommand { get; }

    /// <summary>
    /// The toolkit source generator turns this field into an observable IsBusy property, which is
    /// why the class is partial.
    /// </summary>
    [ObservableProperty]
    private bool _isBusy;

    public async Task InitializeAsync()
    {
        IsBusy = true;
        // The busy state is raised and held for 300 ms before any loading starts.
        await Task.Delay(300);

        try {
            var accountId = _preferences.Get<string>("CurrentAccountId");

            var driverId = DriverInfo?.DriverId.ToString();

            // Forces a reload when the stored account differs from the loaded driver, e.g.
            // CurrentAccountId "42" with DriverId 17. If either value is blank, no comparison is
            // made and the flag is left as it is.
            if (!string.IsNullOrWhiteSpace(accountId) && !string.IsNullOrWhiteSpace(driverId) && accountId != driverId)
            {
                _userInfoLoaded = false;
            }

            if (!_userInfoLoaded)
            {
                if (DriverInfo != null)
                {
                    // Clears the old image first so the previous driver's picture is not shown
                    // while the new profile loads.
                    DriverInfo.UserImage = null;
                    OnPropertyChanged(nameof(DriverImageUri));
                }
                if (_context.IsAuthenticated)
                    DriverInfo = await _mainMenuService.GetUserMenuData(DriverId, OrganisationId).ConfigureAwait(true);
                _userInfoLoaded = true;
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged, reported in a popup, and the menu is closed. The flag stays
            // false, so the next call fetches again.
            _logger.LogError($"InitializeAsync Error - {ex.Message} - {ex.StackTrace}");
            await _popupService.Alert(_languageService.Translate("There was an error loading your account. Please try again later"), "", "", _languageService.Translate("Close"), true);
            await CloseMenu();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Hook for subclasses; it runs after the user confirms and before the authentication manager
    /// signs out.
    /// </summary>
    protected virtual async Task OnSignOut()
    {
        await Task.CompletedTask;
    }

    protected virtual async Task SignOutCommandHandler()
    {
        var signoutConsent = await CallConfirmation();

        if (signoutConsent == ConfirmationResult.Confirmed)
        {
            await OnSignOut();

            await _authenticationManager.SignOutAsync();

            // Resetting the flag makes the next InitializeAsync fetch the new user's profile.
            _userInfoLoaded = false;

            // close the menu
            await Shell.Current.Navigation.PopModalAsync();

            // go back to the login page
            await Shell.Current.GoToAsync("//SignInPage");
        }
    }

    protected virtual async Task<ConfirmationResult> CallConfirmation()
    {
        // Subclasses can override this to change the prompt. Sign-out proceeds only on
        // ConfirmationResult.Confirmed.
        return await _popupService.Confirmation(_languageService.Translate("You will be signed out of all your open Tellarel applications. Do you want to continue?"), _languageService.Translate("Sign out"), _languageService.Translate("Yes"), _languageService.Translate("No"), true);
    }
    private void _languageService_LanguageChanged(object sender, string e)
    {
        OnPropertyChanged(nameof(MenuList));
    }
    private async Task AboutCommandHandler()
    {
        // The modal menu is popped before navigating, so the target page opens in the Shell rather
        // than beneath the menu. The Settings and Support handlers follow the same order, with
        // routes taken from MenuPageOptions.
        await Shell.Current.Navigation.PopModalAsync();
        await Shell.Current.GoToAsync(_menuPageOptions.AboutPage);
    }

    private async Task AppNotInstalledCommandHandler()
    {
        await _popupService.Alert(_languageService.Translate("Please install this application first"), "", "", _languageService.Translate("Close"), true);
    }

    private async Task MoreSelectedCommandHandler()
    {
        await _popupService.Alert(_languageService.Translate("More applications will be added to our Tellarel suite of application as they become available"), "", "", _languageService.Translate("Close"), true);
    }

    private async Task CloseMenu()
    {
        await Shell.Current.Navigation.PopModalAsync();
    }

    private async Task SettingsCommandHandler()
    {
        await Shell.Current.Navigation.PopModalAsync();
        await Shell.Current.GoToAsync(_menuPageOptions.SettingsPage);
    }

    private async Task SupportCommandHandler()
    {
        await Shell.Current.Navigation.PopModalAsync();
        await Shell.Current.GoToAsync(_menuPageOptions.SupportPage);
    }

    private async Task CurrentAppSelectedCommandHandler()
    {
        // Choosing the app already running only dismisses the menu.
        await Shell.Current.Navigation.PopModalAsync();
    }
}
