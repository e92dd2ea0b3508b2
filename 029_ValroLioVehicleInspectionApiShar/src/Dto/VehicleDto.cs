/*
 * Describes a vehicle asset: identity, images, icon, make, model, odometer, registration, site,
 * VIN and year.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class VehicleDto
{
    public long AssetId { get; set; }

    public string AssetImage { get; set; }

    public string AssetImageUrl { get; set; }

    /// <summary>
    /// AssetTypeId is a plain int, not the AssetType enum.
    /// </summary>
    public int AssetTypeId { get; set; }

    public string Description { get; set; }

    public string FleetNumber { get; set; }

    public string Icon { get; set; }

    public string IconColour { get; set; }

    public string Make { get; set; }

    public string Model { get; set; }

    /// <summary>
    /// Odometer is a nullable float, unlike the double and decimal readings elsewhere.
    /// </summary>
    public float? Odometer { get; set; }

    public long OrganisationId { get; set; }

    public string RegistrationNumber { get; set; }

    public long SiteId { get; set; }

    public string VinNumber { get; set; }

    /// <summary>
    /// Year is held as a string, not a number.
    /// </summary>
    public string Year { get; set; }
}
