/*
 * A reusable definition of an inspection step, kept in LiteDB under the caller-supplied
 * StepLibraryId. Templates point to it through TemplateStepLibraryData. StepRecordData and
 * StepResultData carry the same requirement fields, together with a StepLibraryId.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class StepLibraryData
{
    [BsonId(false)]
    public long StepLibraryId { get; set; }

    public int CommentRequirement { get; set; }

    public int Criticality { get; set; }

    public DateTime DateTimeUpdated { get; set; }

    public string Description { get; set; } = null!;

    public bool IsDefault { get; set; }

    public bool Mandatory { get; set; }

    public string Name { get; set; } = null!;

    public long OrganisationId { get; set; }

    public int PhotoRequirement { get; set; }

    public int ResultType { get; set; }

    public int StepType { get; set; }

    public long UserIdUpdated { get; set; }
}
