/*
 * Records when each asset was last used, stored in LiteDB under the caller-supplied AssetId.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class AssetLastUsedData
{
    [BsonId(false)]
    public long AssetId { get; set; }
    
    public DateTime LastUsedDate { get; set; }
}
