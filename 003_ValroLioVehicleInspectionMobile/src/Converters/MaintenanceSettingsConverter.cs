/*
 * Turns a MaintenanceSettingsDto into the MaintenanceSettings object from the Preferences
 * namespace by copying eleven properties across one for one, and returns null when the DTO is
 * null.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    public static class MaintenanceSettingsConverter
    {
        public static MaintenanceSettings ToMaintenanceSettings(this MaintenanceSettingsDto dto)
        {
            if (dto is null)
            {
                return null;
            }

            // Each value is assigned directly with no conversion, so both types must declare
            // matching property types, and any MaintenanceSettings property not listed here keeps
            // its default value.
            return new MaintenanceSettings
            {
                ApprovePreviousRepairs = dto.ApprovePreviousRepairs,
                CommentRequirement = dto.CommentRequirement,
                InspectionHistoryPeriod = dto.InspectionHistoryPeriod,
                OrganisationId = dto.OrganisationId,
                PhotoRequirement = dto.PhotoRequirement,
                ReportToSupervisor = dto.ReportToSupervisor,
                RequireSignature = dto.RequireSignature,
                ResolveByInspection = dto.ResolveByInspection,
                ResolveOnMaintenanceStatus = dto.ResolveOnMaintenanceStatus,
                ResolveOnMobile = dto.ResolveOnMobile,
                AddUnmanagedAssets  = dto.AddUnmanagedAssets
            };
        }
    }
}
