/*
 * One step result, stored inside the parent document's InspectionResultData.Steps list. It has no
 * BsonId attribute of its own.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class StepResultData
{
    public long StepRecordId { get; set; }
    
    public long StepLibraryId { get; set; }

    public string? ResultText { get; set; }

    public int ResultType { get; set; }

    public int Criticality { get; set; }

    public int InspectionSection { get; set; }

    public DateTime DateTimeCompleted { get; set; }

    public DateTime DateTimeCreated { get; set; }

    /// <summary>
    /// Comments, MediaPaths and ImageFilenames may each be null, so read them with null checks.
    /// </summary>
    public List<CommentResultData>? Comments { get; set; }

    public List<string>? MediaPaths { get; set; }
    
    public List<string>? ImageFilenames { get; set; }
    
    /// <summary>
    /// Name and Description are declared non-null, but they have no default, so they must be set
    /// before this object is saved.
    /// </summary>
    public string Name { get; set; } = null!;
    
    public string Description { get; set; } = null!;

    public int SortOrder { get; set; }

    public int StepType { get; set; }

    public bool Mandatory { get; set; }

    public int CommentRequirement { get; set; }

    public int PhotoRequirement { get; set; }
}
