/*
 * Handles account and organisation switching for the settings screens on top of
 * SettingsServiceBase. Before a switch it looks for inspection records not yet synced and asks the
 * user to confirm, since continuing wipes them. Once the switch goes ahead, it notifies the UI
 * through the weak reference messenger, then deletes app media files, clears the local database
 * and resets the stored last-synced record. Account selection is handed to the startup service
 * with sign-out on failure turned off.
 */
using Microsoft.Extensions.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Storage;

using ValroLio.Config.Interfaces;

using ValroLio.Mobile.Authentication.Services;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls.Popups.Models;

using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Synchronization;

using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class SettingsService : SettingsServiceBase
{

    /// <summary>
    /// Sync cache store, queried here for records whose synced flag is false.
    /// </summary>
    private readonly ISyncStore<SyncCache> _store;
    private readonly IGlobalConfig _config;
    private readonly IStartupService _startupService;
    private readonly IUserAccountInfo _userAccount;
    private readonly IPopupService _popupService;
    private readonly ILanguageService _languageService;
    private readonly IDataStoreBuilder _dataStoreBuilder;
    private readonly IPreferences _preferences;
    private readonly IMobileMediaService _mobileMediaService;

    public SettingsService(
                                  ISyncStore<SyncCache> store,
                                  IGlobalConfig config,
                                  IServiceProvider provider,
                                  IStartupService startupService,
                                  IUserAccountInfo userAccount,
                                  IPopupService popupService,
                                  ILanguageService languageService,
                                  IDataStoreBuilder dataStoreBuilder,
                                  IPreferences preferences,
                                  IMobileMediaService mobileMediaService)
    {
        _store = store;
        _config = config;
        // The startup service is taken from the service provider rather than from the
        // startupService argument. GetService returns null when IStartupService is not registered.
        _startupService = provider.GetService<IStartupService>();
        _userAccount = userAccount;
        _popupService = popupService;
        _languageService = languageService;
        _dataStoreBuilder = dataStoreBuilder;
        _preferences = preferences;
        _mobileMediaService = mobileMediaService;
    }

    /// <summary>
    /// Returns false only when unsynced records exist and the user does not pick Continue. With no
    /// unsynced records there is no prompt: the UI messages are sent first, the data is then
    /// cleared, and the method returns true.
    /// </summary>
    public override async Task<bool> OnOrganisationChange()
    {

        var unsynced = await _store.SelectBySyncedAsync(false);
        if (unsynced.Count > 0)
        {
            var userChoice = await _popupService.Confirmation(_languageService.Translate("Remember to check your inspection history to confirm that all records have been synced.\n\nContinuing without synchronising will result in lost records!\n\nAre you sure you want to continue?"),
                                           _languageService.Translate("Switch accounts"),
                                        _languageService.Translate("Continue"),
                                                     _languageService.Translate("Back"),
                                                     true);
            // Returns after the warning without clearing data when the user chooses Back.
            // Continue falls through to the clearing below.
            if (userChoice != ConfirmationResult.Yes)
                return false;
        }

        // reset the notification message so it can be triggered again 
        WeakReferenceMessenger.Default.Send(new ClearCurrentOrgDataSelectedMessage(null));
        // update UI with no inspections
        WeakReferenceMessenger.Default.Send(new InspectionHistoryMessage(false, false));
        // delete DB data and reset Preferences if org swicth was valid
        await ClearDatabaseAndResetPreferences();

        return true;

    }

    /// <summary>
    /// Asks the startup service not to sign out when selection fails, and returns its boolean
    /// result unchanged.
    /// </summary>
    public override async Task<bool> OnAccountSelected()
    {
        return await _startupService.OnAccountSelected(signOutOnFailure: false);
    }

    /// <summary>
    /// Media files are deleted first, then the database collections, and finally the DataLastSynced
    /// record is loaded or created, cleared and written back. The bool from DeleteAllAppMediaFiles
    /// is not checked, so a failed file deletion does not stop the database clear.
    /// </summary>
    private async Task ClearDatabaseAndResetPreferences()
    {
        // trigger deleting all media / inspection files
        _mobileMediaService.DeleteAllAppMediaFiles();
        // trigger deleting database collections
        await _dataStoreBuilder.ClearDatabase();
        // retrieve or create data sync  object, and update all to 0
        var dtLastSynced = _preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced))
                           ?? new DataLastSynced();

        dtLastSynced.ClearAll();
        // update preferences
        _preferences.SetLocalStorage(nameof(DataLastSynced), dtLastSynced);
    }
}
