/*
 * A local record for a media file attached to an entity, keyed by an Id that LiteDB generates.
 * FilePath and S3Key are optional and may be left null.
 */
using LiteDB;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class MediaData
{
    [BsonId(true)]
    public long Id { get; set; }
    
    public MediaEntityType Entity { get; set; }
    
    public long EntityId { get; set; }
    
    public string FileName { get; set; } = null!;
    
    public string? FilePath { get; set; }
    
    public string? S3Key { get; set; }
}
