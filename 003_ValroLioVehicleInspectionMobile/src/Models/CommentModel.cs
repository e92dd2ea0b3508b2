/*
 * Holds a comment's text and its creation time, kept as a string.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class CommentModel
    {
        public string Comment { get; set; }

        public string DateTimeCreated { get; set; }
    }
}
