namespace ValroLio.VehicleInspection.Mobile.Enums;

/// <summary>
/// Same numbers as the API enum, which the converters cast by number.
/// </summary>
public enum InspectionSection
{
    General,
    Engine,
    Inside,
    Outside
}
