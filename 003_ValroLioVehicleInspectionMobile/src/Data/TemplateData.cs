/*
 * An inspection template, kept in LiteDB under the caller-supplied TemplateId. It holds flags for
 * which meter readings must be taken, and embeds its step links as TemplateStepLibraryData entries
 * that carry their own SortOrder.
 */
using LiteDB;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class TemplateData
{
    [BsonId(false)]
	public long TemplateId { get; set; }
	public bool AllowSinglePressPass { get; set; }
	public string Description { get; set; } = null!;
	public bool IsDefaultVehicle { get; set; }
	public bool IsDefaultTrailer { get; set; }
	public bool IsSystemTemplate { get; set; }
	public bool MustTakeHourMeterReading { get; set; }
	public bool MustTakeHubometerReading { get; set; }
	public bool MustTakeOdometerReading { get; set; }
	public long OrganisationId { get; set; }
	public string? SpecialInstructions { get; set; }
	public InspectionType TemplateType { get; set; }
	/// <summary>
	/// Steps has no default list, so it must be assigned before the template is saved or
	/// enumerated.
	/// </summary>
	public List<TemplateStepLibraryData> Steps { get; set; } = null!;
}
