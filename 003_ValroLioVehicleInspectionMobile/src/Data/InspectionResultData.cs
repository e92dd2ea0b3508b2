/*
 * The stored result of one inspection: the asset, driver and template used, the meter readings,
 * the start and end coordinates, and the list of step results, all kept together in one LiteDB
 * document.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class InspectionResultData
{
    /// <summary>
    /// LiteDB generates this Id on insert because autoId is true, so it is a separate value from
    /// InspectionId.
    /// </summary>
    [BsonId(true)]
	public long Id { get; set; }
	public long AssetId { get; set; }
	public int AssetSource { get; set; }
	public DateTime DateTimeCompleted { get; set; }
	public DateTime DateTimeCreated { get; set; }
	public long DriverId { get; set; }
	/// <summary>
	/// There is no BsonRef here, so both coordinate objects are embedded in this document instead
	/// of being stored as links to another collection.
	/// </summary>
	public CoordinateData? EndCoordinates { get; set; }
	public double? EngineHoursReading { get; set; }
	public double? HuboReadingKm { get; set; }
	public long InspectionId { get; set; }
	public int InspectionStatus { get; set; }
	public bool IsLocallyCreated { get; set; }
	public double? OdoReadingKm { get; set; }
	public long OrganisationId { get; set; }
	public string? ReportedTo { get; set; }
	public string? SignaturePath { get; set; }
	public CoordinateData? StartCoordinates { get; set; }
	/// <summary>
	/// Steps has no default list, so it must be assigned before it is read or saved; otherwise the
	/// code gets a NullReferenceException.
	/// </summary>
	public List<StepResultData> Steps { get; set; } = null!;
	public string TemplateDescription { get; set; } = null!;
	public long TemplateId { get; set; }
	public int TemplateType { get; set; }
	
	public ExternalAssetData? ExternalAssets { get; set; }
}
