/*
 * One step as recorded in one inspection by one driver, keyed by the caller-supplied StepRecordId.
 * It links to its library step, its inspection and any open issue, and keeps its own copy of the
 * step's settings and its result.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class StepRecordData
{
    [BsonId(false)]
    public long StepRecordId { get; set; }

    public long StepLibraryId { get; set; }

	public long InspectionId { get; set; }

    public long DriverId { get; set; }
    
    public string Description { get; set; } = null!;

    public int SortOrder { get; set; }

    public int StepType { get; set; }

    public int Criticality { get; set; }

	public bool Mandatory { get; set; }

	public int CommentRequirement { get; set; }

	public int PhotoRequirement { get; set; }

    public string? ResultText { get; set; }

    public int ResultType { get; set; }

    public string Name { get; set; } = null!;

    /// <summary>
    /// These dates are non-nullable, so a step that was never completed holds DateTime.MinValue
    /// here.
    /// </summary>
    public DateTime DateTimeCompleted { get; set; }
    
    public DateTime DateTimeCreated { get; set; }
    
    public long UserIdUpdated { get; set; }
    
    /// <summary>
    /// This is a non-nullable long, so a step with no linked open issue holds 0 here.
    /// </summary>
    public long OpenIssueId { get; set; }

    public string? User { get; set; }

    /// <summary>
    /// Comments are embedded in this record and may be null, so check for null before enumerating.
    /// </summary>
    public List<CommentResultData>? Comments { get; set; }

    public List<string>? ImageFilenames { get; set; }
}
