/*
 * A latitude and longitude pair tied to an inspection. It is stored under a caller-assigned Id
 * because BsonId(false) turns off id generation.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class CoordinateData
{
    [BsonId(false)]
    public long Id { get; set; }
    
    public long InspectionId { get; set; }

    public double Latitude { get; set; }

    public double Longitude { get; set; }
}
