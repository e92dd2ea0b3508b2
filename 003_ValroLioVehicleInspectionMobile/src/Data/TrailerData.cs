/*
 * A locally stored trailer, keyed by an Id that LiteDB generates apart from its AssetId. It
 * records connect and disconnect dates, the odometer setting and its date, the trailer id and its
 * date, and the last asset it was linked to.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class TrailerData
{
    [BsonId(true)]
    public long Id { get; set; }

    public long AssetId { get; set; }

    public string? AssetImageUrl { get; set; }

    public DateTime? ConnectDate { get; set; }

    public string? Description { get; set; } = null!;

    public DateTime? DisconnectDate { get; set; }

    public string? FleetNumber { get; set; }

    /// <summary>
    /// HexTrailerId is declared non-null but has no default, so it must be set before the trailer
    /// is saved.
    /// </summary>
    public string HexTrailerId { get; set; } = null!;

    public bool IsLocallyCreated { get; set; }

    public long? LastAssetId { get; set; }

    public DateTime? LastUsed { get; set; }

    public long OrganisationId { get; set; }

    public string? RegistrationNumber { get; set; }

    /// <summary>
    /// The odometer setting is a nullable decimal, and its date is held separately in
    /// SetOdometerDate.
    /// </summary>
    public decimal? SetOdometer { get; set; }

    public DateTime? SetOdometerDate { get; set; }

    public long SiteId { get; set; }

    public int? TrailerId { get; set; }

    public DateTime? TrailerIdDate { get; set; }

    public int? RequestedInspectionType { get; set; }
}
