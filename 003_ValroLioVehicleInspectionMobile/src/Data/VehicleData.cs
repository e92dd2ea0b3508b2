/*
 * A locally stored vehicle, keyed by an Id that LiteDB generates apart from its AssetId. It holds
 * identity details, image and icon data, the odometer reading, the site and organisation, and when
 * it was last used.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class VehicleData
{
    [BsonId(true)]
    public long Id { get; set; }

    public long AssetId { get; set; }

    public string? AssetImage { get; set; }

    public string? AssetImageUrl { get; set; }

    public int AssetTypeId { get; set; }

    /// <summary>
    /// Description is non-null but has no default, so it must be assigned before the vehicle is
    /// saved.
    /// </summary>
    public string Description { get; set; } = null!;

    public string? FleetNumber { get; set; }

    public string? Icon { get; set; }

    public string? IconColour { get; set; }

    public bool IsLocallyCreated { get; set; }

    public DateTime? LastUsed { get; set; }

    public string? Make { get; set; }

    public string? Model { get; set; }

    public float? Odometer { get; set; }

    public long OrganisationId { get; set; }

    public string? RegistrationNumber { get; set; }

    public long SiteId { get; set; }

    public string? VinNumber { get; set; }

    public string? Year { get; set; }

    public int? RequestedInspectionType { get; set; }
}
