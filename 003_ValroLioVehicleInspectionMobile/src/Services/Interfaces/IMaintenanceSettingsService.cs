/*
 * Reads the organisation's maintenance settings, each call keyed by organisation id.
 * GetMaintenanceSettingsOnline fetches them, and updateLastSync says whether that fetch stamps the
 * sync time. The query methods derive single switches and requirements from the settings.
 */
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The organisation's maintenance settings, fetched online and kept in preferences.
/// </summary>
public interface IMaintenanceSettingsService
{
    DateTime GetInspectionHistoryStartDate(long orgId);
    MaintenanceSettings GetMaintenanceSettings(long orgId);
    void GetMaintenanceSettingsOnline(long orgId, bool updateLastSync);
    bool ShowInspectionHistory(long orgId);
    bool ShowApprovePreviousRepairs(long orgId);
    (CommentRequirement CommentRequirement, PhotoRequirement PhotoRequirement) PreviousRepairsPhotoAndCommentRequirments(long orgId);
    bool CanAddUnmanagedAssets(long orgId);
}
