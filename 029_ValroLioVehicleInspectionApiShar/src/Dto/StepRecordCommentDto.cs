/*
 * Extends CommentDto with the id of the step record that owns the comment.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class StepRecordCommentDto : CommentDto
{
    public long StepRecordId { get; set; }
}
