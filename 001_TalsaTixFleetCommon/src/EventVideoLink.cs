/*
 * Pairs a video URL with an integer index; TripEventEntity holds a list of these.
 */
namespace TalsaTix.Fleet.Common
{
    public class EventVideoLink
    {
        public string Url { get; set; }
        public int VideoIndex { get; set; }
    }
}
