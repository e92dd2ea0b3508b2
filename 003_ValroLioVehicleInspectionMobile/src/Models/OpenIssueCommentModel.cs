/*
 * One comment on an open issue; CommentText starts null despite null!.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class OpenIssueCommentModel
    {
        public long CommentId { get; set; }

        public string CommentText { get; set; } = null!;

        public DateTime DateTimeUpdated { get; set; }

        public long OpenIssueId { get; set; }
    }
}
