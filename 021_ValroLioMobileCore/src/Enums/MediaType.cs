/*
 * Distinguishes still photos from videos in the media service calls.
 */
namespace ValroLio.Mobile.Core.Enums
{
    public enum MediaType
    {
        Photo,
        Video
    }
}
