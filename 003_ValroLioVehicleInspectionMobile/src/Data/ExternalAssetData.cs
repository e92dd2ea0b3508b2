/*
 * Links an asset of a given AssetType to an inspection, with an optional description. The Id must
 * be assigned by the caller, because BsonId(false) turns off LiteDB id generation.
 */
using LiteDB;
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class ExternalAssetData
{
    [BsonId(false)]
    public long Id { get; set; }
    
    public long AssetId { get; set; }
    
    public long InspectionId { get; set; }
    
    public AssetType AssetType { get; set; }
    
    public string? Description { get; set; }
}
