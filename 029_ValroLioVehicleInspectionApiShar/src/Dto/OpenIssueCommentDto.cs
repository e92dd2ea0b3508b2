/*
 * Extends CommentDto with the id of the open issue that owns the comment.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class OpenIssueCommentDto : CommentDto
{
    public long OpenIssueId { get; set; }
}
