namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Normal starts at the dashboard; ExternalWorkflow (a deep link) starts at the inspection type.
/// </summary>
public enum AppState
{
    Normal,
    ExternalWorkflow
}
