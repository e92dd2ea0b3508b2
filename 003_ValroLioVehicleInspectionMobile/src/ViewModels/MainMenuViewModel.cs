/*
 * Supplies the shared main-menu base with this app's driver id, organisation id and scheme; every
 * other constructor dependency goes straight to the base. Both ids are expression-bodied, so they
 * are read from the account info on each access and follow whichever account is selected at that
 * moment.
 */
using Microsoft.Extensions.Options;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.Configuration;
using ValroLio.Mobile.MainMenu.Services;
using ValroLio.Mobile.MainMenu.ViewModels;

namespace ValroLio.VehicleInspection.Mobile.ViewModels;

/// <summary>
/// The menu for the signed-in driver of the selected account; this app is marked by its link scheme.
/// </summary>
public class MainMenuViewModel : MainMenuViewModelBase
{
    /// <summary>
    /// Source of the selected account whose driver profile gives both ids below.
    /// </summary>
    private readonly IUserAccountInfo _userAccountInfo;

    public MainMenuViewModel(IAuthenticationManager authenticationManager, IPopupService popupService, ILanguageService languageService,
        IMainMenuService mainMenuService, ILogger<MainMenuViewModelBase> logger, IOptions<MenuPageOptions> menuPageOptions,
        ICoreContext context, IGlobalPreferences preferences, IUserAccountInfo userAccountInfo)
        : base(authenticationManager, popupService, languageService, mainMenuService, logger, menuPageOptions, context, preferences)
    {
        _userAccountInfo = userAccountInfo;
    }

    /// <summary>
    /// Yields 0 when no account is selected or the selected account has no driver profile; the
    /// organisation id below uses the same fallback.
    /// </summary>
    public override long DriverId => _userAccountInfo.SelectedAccount?.DriverProfile?.DriverId ?? 0;

    public override long OrganisationId => _userAccountInfo.SelectedAccount?.DriverProfile?.OrganisationId ?? 0;

    public override string AppScheme => "mixvehicleinspectionapp";
}
