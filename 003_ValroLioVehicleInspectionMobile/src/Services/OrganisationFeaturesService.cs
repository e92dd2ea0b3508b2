/*
 * Caches each organisation's feature flags in local preferences under a key built from the type
 * name and the organisation id, and reads them back from there. The two online methods fetch the
 * flags through the API client and overwrite the cached entry when a result comes back. They can
 * also stamp the organisation-features category in the shared DataLastSynced record.
 * GetOrganisationEnabledOnline also reports whether EasyCheck is allowed, and a separate method
 * shows the translated notice used when that access is gone.
 */
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class OrganisationFeaturesService : IOrganisationFeaturesService
{
    private ILogger<OrganisationFeaturesService> logger;
    private IVehicleInspectionMobileClient client;
    private IPreferences preferences;
    private IPopupService popupService;
    readonly private ILanguageService languageService;

    public OrganisationFeaturesService(ILogger<OrganisationFeaturesService> logger, IVehicleInspectionMobileClient client,
        IPreferences preferences, IPopupService popupService,
        ILanguageService languageService)
    {
        this.logger = logger;
        this.client = client;
        this.preferences = preferences;
        this.popupService = popupService;
        this.languageService = languageService;
    }

    /// <summary>
    /// Reads only the local cache, never the network. For orgId 42 the key is
    /// OrganisationFeatures42, and a missing entry yields a new default OrganisationFeatures rather
    /// than null.
    /// </summary>
    public OrganisationFeatures GetOrganisationFeatures(long orgId)
    {
        logger.LogDebug("Retrieving OrganisationFeatures from Preferences");

        var orgFeatures = preferences.TryGetLocalStorage<OrganisationFeatures>($"{nameof(OrganisationFeatures)}{orgId}") ?? new OrganisationFeatures();

        return orgFeatures;
    }
    /// <summary>
    /// Declared async void, so callers get no task to await. The cached features change some time
    /// after the call returns.
    /// </summary>
    public async void GetOrganisationFeaturesOnline(long orgId, bool updateLastSync)
    {
        // retrieve feature list from updated client
        logger.LogDebug("Retrieving OrganisationFeatures for {orgId}", orgId);
        var organisationFeaturesDto = await client.OrganisationFeaturesRepo.GetOrganisationFeaturesAsync(orgId);
        if (organisationFeaturesDto is not null)
        {
            // save organisations features to preferences
            preferences.SetLocalStorage<OrganisationFeatures>(
                $"{nameof(OrganisationFeatures)}{orgId}",
                    OrganisationFeaturesConverter.ToOrganisationFeatures(organisationFeaturesDto));
        }


        // The last-sync stamp is written whenever updateLastSync is true, even when the fetch
        // returned null and the cached features were left unchanged.
        if (updateLastSync)
        {
            // save Data last synced date
            var dataLastSynced = preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced))
                                 ?? new DataLastSynced();

            dataLastSynced.UpdateLastSynced(DataCategory.OrganisationFeatures, string.Empty);
            preferences.SetLocalStorage(nameof(DataLastSynced), dataLastSynced);
        }
    }

    public async Task<bool> GetOrganisationEnabledOnline(long orgId, bool updateLastSync)
    {
        // retrieve feature list from updated client
        logger.LogDebug("Retrieving OrganisationFeatures for {orgId}", orgId);
        var organisationFeaturesDto = await client.OrganisationFeaturesRepo.GetOrganisationFeaturesAsync(orgId);
        if (organisationFeaturesDto is not null)
        {
            // save organisations features to preferences
            preferences.SetLocalStorage<OrganisationFeatures>(
                $"{nameof(OrganisationFeatures)}{orgId}",
                OrganisationFeaturesConverter.ToOrganisationFeatures(organisationFeaturesDto));
        }


        if (updateLastSync)
        {
            // save Data last synced date
            var dataLastSynced = preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced))
                                 ?? new DataLastSynced();

            dataLastSynced.UpdateLastSynced(DataCategory.OrganisationFeatures, string.Empty);
            preferences.SetLocalStorage(nameof(DataLastSynced), dataLastSynced);
        }

        // A null response from the API gives false, while any previously cached features stay in
        // place.
        return organisationFeaturesDto?.CyroNexEasyCheckAllowed ?? false;
    }

    /// <summary>
    /// Joins two translated sentences with a newline and passes the OK button label untranslated.
    /// Because the method is async void, the caller continues before the alert is dismissed.
    /// </summary>
    public async void ShowCyroNexEasyCheckRevokedAccess()
    {
        await popupService.Alert(
                                 $"{languageService.Translate("Vehicle inspections and EasyCheck are not enabled for your organisation.")}" +
                                 $"\n" +
                                 $"{languageService.Translate("Please contact your administrator.")}",
                                 $"{languageService.Translate("Notice")}",
                                 "",
                                 "OK",
                                 true);
    }
}
