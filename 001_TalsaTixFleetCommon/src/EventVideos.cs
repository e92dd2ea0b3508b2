/*
 * Groups a trip id, an event description and time with its video file, all video URLs in one
 * string, and the provider type from the shared constants.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Constants.CoreConstants;

namespace TalsaTix.Fleet.Common
{
    public class EventVideos
    {
        public long TripId { get; set; }
        public string Description { get; set; }
        public string TripEventTime { get; set; }
        public string EventTimeVideoFile { get; set; }
        public string VideoUrls { get; set; }
        public ProviderType VideoProviderType { get; set; }
    }
}
