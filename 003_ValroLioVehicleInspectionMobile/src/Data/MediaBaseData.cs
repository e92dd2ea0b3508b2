using LiteDB;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Data;

/// <summary>
/// Media entry keyed by its own generated Id, so an organisation can hold many records in this
/// collection.
/// </summary>
public class MediaBaseData
{
    [BsonId(true)]
    public long Id { get; set; }

    public long OrganisationId { get; set; }
    
    public MediaEntityType Entity { get; set; }
    
    public long EntityId { get; set; }
    
    public string FileName { get; set; } = null!;

    public bool IsThumbnail { get; set; }
    
    public byte[]? MediaFile { get; set; }
}
