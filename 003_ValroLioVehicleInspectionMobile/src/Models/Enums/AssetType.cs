namespace ValroLio.VehicleInspection.Mobile.Models.Enums;

/// <summary>
/// Same numbers as the API enum.
/// </summary>
public enum AssetType
{
    Unknown,
    Vehicle,
    Trailer
}
