/*
 * Caches maintenance settings per organisation in device preferences, under "MaintenanceSettings"
 * followed by the organisation id. The remaining methods answer feature questions from that cache.
 * GetMaintenanceSettingsOnline is the only method here that fills the cache, from the API client,
 * and it can also stamp the last-sync record. Every reader falls back to a default-constructed
 * MaintenanceSettings when nothing is stored for the organisation, so answers before the first
 * sync come from those defaults.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services
{
    /// <inheritdoc cref="IMaintenanceSettingsService"/>
    public class MaintenanceSettingsService : IMaintenanceSettingsService
    {
        private readonly ILogger<MaintenanceSettingsService> _logger;
        private readonly IVehicleInspectionMobileClient _client;
        private readonly Microsoft.Maui.Storage.IPreferences _preferences;

        public MaintenanceSettingsService(
            ILogger<MaintenanceSettingsService> logger,
            IVehicleInspectionMobileClient client,
            Microsoft.Maui.Storage.IPreferences preferences)
        {
            _logger = logger;
            _client = client;
            _preferences = preferences;
        }

        /// <summary>
        /// Starts from local midnight today. Weekly goes back 7 days, Monthly one calendar month
        /// and Quarterly three. Daily and any other period, None included, return today's midnight.
        /// AddMonths clamps to the month's last day, so a monthly period counted from the 31st
        /// lands on the previous month's final day.
        /// </summary>
        public DateTime GetInspectionHistoryStartDate(long orgId)
        {
            var startDate = DateTime.Now.Date;

            var maintenanceSettings = _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ??
                new MaintenanceSettings();

            switch (maintenanceSettings.InspectionHistoryPeriod)
            {
                case InspectionHistoryPeriod.Daily:
                    startDate = startDate.Date;
                    break;
                case InspectionHistoryPeriod.Weekly:
                    startDate = startDate.Date.AddDays(-7);
                    break;
                case InspectionHistoryPeriod.Monthly:
                    startDate = startDate.Date.AddMonths(-1);
                    break;
                case InspectionHistoryPeriod.Quarterly:
                    startDate = startDate.Date.AddMonths(-3);
                    break;
            }

            return startDate.Date;
        }

        public MaintenanceSettings GetMaintenanceSettings(long orgId)
        {
            _logger.LogDebug("Retrieving MaintenanceSettings from Preferences");
            return _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ?? new MaintenanceSettings();
        }

        public void GetMaintenanceSettingsOnline(long orgId, bool updateLastSync)
        {
            _logger.LogDebug("Retrieving MaintenanceSettings for {orgId}", orgId);
            // Task.Run moves the request off the caller's synchronisation context. The .Result
            // below then blocks the calling thread until the request finishes. A failure surfaces
            // there as an AggregateException.
            var getMaintenanceSettingsTask = Task.Run(async () =>
            {
                return await _client.MaintenanceSettingsRepo.GetMaintenanceSettingsAsync(orgId);
            });

            // A null response leaves the cached settings untouched.
            if (getMaintenanceSettingsTask.Result != null)
                _preferences.SetLocalStorage($"{nameof(MaintenanceSettings)}{orgId}", getMaintenanceSettingsTask.Result.ToMaintenanceSettings());

            // The last-sync stamp is written whenever requested, even if the response was null and
            // nothing was cached.
            if (updateLastSync)
            {
                var dataSyncedPreferences = _preferences.TryGetLocalStorage<DataLastSynced>(nameof(DataLastSynced)) ??
                    new DataLastSynced();

                dataSyncedPreferences.UpdateLastSynced(DataCategory.MaintenanceSettings, "");

                _preferences.SetLocalStorage(nameof(DataLastSynced), dataSyncedPreferences);
            }
        }

        public bool ShowInspectionHistory(long orgId)
        {
            _logger.LogDebug("Retrieving InspectionHistory for {orgId}", orgId);

            var maintenanceSettings = _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ??
                new MaintenanceSettings();

            // True for every history period except None.
            return maintenanceSettings.InspectionHistoryPeriod != InspectionHistoryPeriod.None;
        }

        public bool ShowApprovePreviousRepairs(long orgId)
        {
            var maintenanceSettings = _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ??
                new MaintenanceSettings();

            return maintenanceSettings.ApprovePreviousRepairs;
        }

        public (CommentRequirement CommentRequirement, PhotoRequirement PhotoRequirement) PreviousRepairsPhotoAndCommentRequirments(long orgId)
        {
            var maintenanceSettings = _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ??
                new MaintenanceSettings();

            // Both requirements come from the same cached settings, or from the defaults when none
            // are stored.
            return (maintenanceSettings.CommentRequirement, maintenanceSettings.PhotoRequirement);
        }

        public bool CanAddUnmanagedAssets(long orgId)
        {
            _logger.LogDebug("Retrieving AddUnmanagedAssets maintenanceSetting for {orgId}", orgId);

            var maintenanceSettings = _preferences.TryGetLocalStorage<MaintenanceSettings>($"{nameof(MaintenanceSettings)}{orgId}") ??
                new MaintenanceSettings();

            return maintenanceSettings.AddUnmanagedAssets;
        }
    }
}
