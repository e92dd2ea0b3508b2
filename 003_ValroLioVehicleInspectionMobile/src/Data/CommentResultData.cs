/*
 * One comment on a step result. It is stored in LiteDB under a caller-supplied CommentId, because
 * BsonId(false) turns off id generation.
 */
using LiteDB;

namespace ValroLio.VehicleInspection.Mobile.Data;

public class CommentResultData
{
    [BsonId(false)]
	public long CommentId { get; set; }
	public string CommentText { get; set; } = null!;
	public DateTime DateTimeCreated { get; set; }
	public int Source { get; set; }
	public long StepLibraryId { get; set; }
}
