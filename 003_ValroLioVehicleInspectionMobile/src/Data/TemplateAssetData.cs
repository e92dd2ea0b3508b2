/*
 * Links a template to an asset. The LiteDB key is built from both ids; for example, TemplateId 7
 * and AssetId 42 give the key "7_42".
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class TemplateAssetData
{
    [BsonId]
    public string Id => $"{TemplateId}_{AssetId}";
    
    public long TemplateId { get; set; }
    
    public long AssetId { get; set; }
    
    public long OrganisationId { get; set; }
}
