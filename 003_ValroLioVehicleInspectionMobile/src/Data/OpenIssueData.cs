/*
 * A locally stored open issue raised against an asset from a step-library item, keyed by the
 * caller-supplied OpenIssueId. It records the first and last reports and the drivers who made
 * them, how many reports there have been, and the status and resolution. Its comments and media
 * file names are embedded in the same document.
 */
using LiteDB;
using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class OpenIssueData
{
    [BsonId(false)]
    public long OpenIssueId { get; set; }

    public long StepLibraryId { get; set; }
    
    public long OrganisationId { get; set; }

    public long AssetId { get; set; }

    public Criticality Criticality { get; set; }
    
    public InspectionSection Section { get; set; }

    public OpenIssueStatus Status { get; set; }

    public string? JobNumber { get; set; }
    
    public DateTime FirstReportedDate { get; set; }
    
    public DateTime LastReportedDate { get; set; }
    
    public DateTime DateTimeUpdated { get; set; }
    
    public long FirstReportedByDriverId { get; set; }
    
    public long LastReportedByDriverId { get; set; }
    
    /// <summary>
    /// Both resolver ids are non-nullable longs, so a record saved without a resolver holds the
    /// default value 0 in these fields.
    /// </summary>
    public long ResolvedByDriverId { get; set; }
    
    public long ResolvedByUserId { get; set; }
    
    public string StepName { get; set; } = null!;
    
    public string? StepDescription { get; set; }
    
    /// <summary>
    /// This count is stored as it is given; nothing in this class keeps it in line with the
    /// reporter ids.
    /// </summary>
    public int ReportedByCount { get; set; }

    public string? ResolutionSignatureFile { get; set; }
    
    public List<string>? MediaPaths { get; set; }
    
    public List<string>? ImageFilenames { get; set; }
    
    /// <summary>
    /// This list may be null. Comments are also kept as separate OpenIssueCommentData records,
    /// which CommentStore selects by OpenIssueId.
    /// </summary>
    public List<OpenIssueCommentData>? Comments { get; set; }
}
