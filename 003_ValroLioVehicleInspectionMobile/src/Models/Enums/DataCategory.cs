namespace ValroLio.VehicleInspection.Mobile.Models.Enums;

/// <summary>
/// The kinds of data whose last sync time is kept; the names are the keys in DataLastSynced.
/// </summary>
public enum DataCategory
{
    Vehicles,
    Trailers,
    Templates,
    Inspections,
    MaintenanceSettings,
    OrganisationFeatures
}
