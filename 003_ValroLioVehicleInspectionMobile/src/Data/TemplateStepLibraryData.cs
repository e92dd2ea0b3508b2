/*
 * Places a library step at a SortOrder position in a template. These entries are embedded in
 * TemplateData.Steps and keyed by StepLibraryId.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class TemplateStepLibraryData
{
    [BsonId(false)]
    public long StepLibraryId { get; set; }

    public int SortOrder { get; set; }

    public int StepLibraryType { get; set; }

    public long TemplateId { get; set; }
}
