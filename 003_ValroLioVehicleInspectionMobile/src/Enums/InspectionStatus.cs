namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Same numbers as the API enum (cast by number); None marks an outcome not worked out yet.
/// </summary>
public enum InspectionStatus
{
    None = -1,
    FailCritical = 0,
    PendingMajor = 1,
    PassMinor = 2,
    Pass = 3
}
