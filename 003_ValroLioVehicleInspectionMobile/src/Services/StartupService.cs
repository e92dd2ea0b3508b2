/*
 * Checks whether a newly selected account's organisation may use the app, starts background sync
 * and preloads organisation data, and also wipes the previous user's local data. OnAccountSelected
 * reads the organisation id from the first driver of the selected account. If that organisation is
 * reported disabled while the device is connected, it alerts the user, optionally signs out and
 * navigates away, and returns false. Otherwise it starts the sync service without awaiting it, and
 * only when authenticated runs six startup requests in parallel. ClearData empties the store,
 * asset selections, sync timestamps and the current inspection, then calls the base clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Authentication.Services;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class StartupService : StartupServiceBase
{
    private readonly ILogger<StartupService> _logger;
    private readonly IStartupRequests _startupRequests;
    private readonly ISyncDataService _syncDataService;
    private readonly IPopupService _popupService;
    private readonly ILanguageService _languageService;
    private readonly IAuthenticationManager _authManager;
    private readonly INavigationService _navigationService;
    private readonly IApplicationStore _applicationStore;
    private readonly IAssetSelectionService _assetSelectionService;
    private readonly IPreferences _preferences;
    private readonly IInspectionService _inspectionService;
    /// <summary>
    /// Filled from the constructor parameter named _context, not from the context parameter that
    /// goes to the base class.
    /// </summary>
    private readonly ICoreContext _context;
    
    public StartupService(
        ILogger<StartupService> logger,
        ValroLio.Core.Configuration.AppOptions options,
        ICoreContext context,
        IUserAccountInfo account,
        IStartupRequests startupRequests,
        ISyncDataService syncService,
        IPopupService popupService,
        ILanguageService languageService,
        IAuthenticationManager authManager,
        INavigationService navigationService,
        IApplicationStore applicationStore,
        IAssetSelectionService assetSelectionService,
        IPreferences preferences,
        IInspectionService inspectionService,
        ICoreContext _context) : base(options, context, account)
    {
        _logger = logger;
        _startupRequests = startupRequests;
        _syncDataService = syncService;
        _popupService = popupService;
        _languageService = languageService;
        _authManager = authManager;
        _navigationService = navigationService;
        _applicationStore = applicationStore;
        _assetSelectionService = assetSelectionService;
        _preferences = preferences;
        _inspectionService = inspectionService;
        // The parameter _context shadows this field, so "this." is needed for the assignment to
        // reach the field. Without it the parameter would be assigned to itself and the field
        // would stay null.
        this._context = _context;
    }

    public override async Task<bool> OnAccountSelected(bool signOutOnFailure = true)
    {
        // The first driver's organisation group id is used for both the enabled check and every
        // preload request below.
        var organisationId = SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId;
        
        // The enabled request is awaited before IsConnected is read. A disabled result only blocks
        // the user while connected, so offline the method carries on as if the organisation were
        // enabled.
        if (!await _startupRequests.GetOrganisationEnabled(organisationId) && _context.IsConnected)
        {
            await _popupService.Alert(
                _languageService.Translate("This organisation is not enabled for EasyCheck.") + "\n" +
                _languageService.Translate("Please log in using a different organisation."),
                _languageService.Translate("Note"),
                "", "OK", true);

            if (signOutOnFailure)
            {
                await _authManager.SignOutAsync();
            
                // From DefaultSettingsPage it jumps to the absolute sign-in route. From any other
                // page ".." goes back one level. Both routes pass Reload=true.
                await _navigationService.GoToAsync(_navigationService.CurrentPage is DefaultSettingsPage
                    ? "//SignInPage"
                    : "..", new Dictionary<string, object>() { { "Reload", true } });
            }
            
            // False tells the caller the account was rejected, whether or not a sign-out happened.
            return false;
        }
        
        _logger.LogInformation("Starting Sync Service");
        // The sync service is started on the thread pool and not awaited, so exceptions from it
        // are not seen here. It starts before the authentication check, so unauthenticated
        // sessions also start syncing.
        _ = Task.Run(() => _syncDataService.StartService(true));
        
        // Without authentication the preload is skipped and the account still counts as accepted.
        if (!HasAuthenticated)
        {
            return true;
        }

        _logger.LogInformation("Populating Required Data");
        // Parallel.Invoke blocks this async method's thread until all six delegates have returned.
        Parallel.Invoke(
            new List<Action>
            {
                () => _startupRequests.GetVehiclesOnline(organisationId),
                () => _startupRequests.GetTrailersOnline(organisationId),
                () => _startupRequests.GetTemplatesOnline(organisationId),
                () => _startupRequests.GetMaintenanceSettings(organisationId),
                () => _startupRequests.GetStepLibrariesOnline(organisationId),
                () => _startupRequests.GetTemplateAssetLinksOnline(organisationId),
            }
            .ToArray());

        return true;
    }

    public override Task ClearData()
    {
        _logger.LogDebug("Clearing data of previous user");
        _applicationStore.ClearAllData();
        _assetSelectionService.ClearSelections();
        // When no DataLastSynced entry exists yet, a new instance is used, so a cleared record is
        // always written back.
        var savedState = _preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced)) ?? new DataLastSynced();
        savedState.ClearAll();
        _preferences.SetLocalStorage(nameof(DataLastSynced), savedState);
        _inspectionService.ClearCurrentInspection();
        return base.ClearData();
    }
}
