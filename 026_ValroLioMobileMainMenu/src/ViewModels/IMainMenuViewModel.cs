/*
 * Defines what a main menu view model exposes to its view: asynchronous commands for the menu
 * actions, an observable list of menu items, driver and organisation details for display, a busy
 * flag and an asynchronous initialization step.
 */
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;

namespace ValroLio.Mobile.MainMenu.ViewModels;

public interface IMainMenuViewModel
{
    IAsyncRelayCommand CloseCommand { get; }
    IAsyncRelayCommand AboutCommand { get; }
    IAsyncRelayCommand SupportCommand { get; }
    IAsyncRelayCommand SettingsCommand { get; }
    IAsyncRelayCommand SignOutCommand { get; }
    IAsyncRelayCommand AppNotInstalledCommand { get; }
    IAsyncRelayCommand MoreItemSelectedCommand { get; }
    IAsyncRelayCommand CurrentAppSelectedCommand { get; }

    /// <summary>
    /// Bound lists update when items are added or removed, while the setter also allows the whole
    /// collection to be replaced.
    /// </summary>
    ObservableCollection<ValroLio.Authentication.Api.Shared.Dto.MobileAppMenuItemDto> MenuList { get; set; }

    // Driver and identity/context
    long DriverId { get; }
    long OrganisationId { get; }
    string DriverImageUri { get; }
    ValroLio.Authentication.Api.Shared.Dto.DriverProfileDto DriverInfo { get; set; }
    string Name { get; set; }
    string OrganisationName { get; set; }
    bool IsBusy { get; set; }
    string AppScheme { get; }

    Task InitializeAsync();
}
