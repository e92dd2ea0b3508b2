/*
 * One comment on an open issue. CommentStore finds these records by matching OpenIssueId.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class OpenIssueCommentData
{
    public long CommentId { get; set; }
    
    public string CommentText { get; set; } = null!;
    
    public DateTime DateTimeUpdated { get; set; }
    
    public long OpenIssueId { get; set; }
}
