/*
 * Holds a user's picture as raw bytes with content type, keyed by string id.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class UserPictureEntity
    {
        public string UserId { get; set; }
        public byte[] Picture { get; set; }
        public string ContentType { get; set; }
    }
}
