/*
 * Describes one event recorded during a trip: ids, description, duration and returned value,
 * start, end and timestamp times, position and address, asset and driver names, photo and video
 * references, movement period settings, and the server-side or library event type.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Common
{
    public class TripEventEntity
    {
        public long EventId { get; set; }
        public string Description { get; set; }
        public string Duration { get; set; }
        public string ReturnedValue { get; set; }
        public string StartTimeIsoDTStr { get; set; }
        public string StartTimeTZShortCode { get; set; }
        public string StartTimeUtcIsoDTStr { get; set; }
        public string EndTimeIsoDTStr { get; set; }
        public string EndTimeTZShortCode { get; set; }
        public string EndTimeUtcIsoDTStr { get; set; }
        /// <summary>
        /// Latitude and Longitude default to zero, so this flag tells a real position from an unset
        /// one.
        /// </summary>
        public bool HasPosition { get; set; }
        //Time is a special value for an event, its the time when this value is True, not when its started or stopped"
        public string TimeStampIsoDTStr { get; set; }
        public string TimeStampTZShortCode { get; set; }
        public string TimeStampUtcIsoDTStr { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Location { get; set; }
        public string ReverseGeo { get; set; }
        public string Name { get; set; }
        public string Asset { get; set; }
        public string Driver { get; set; }

        public bool IsDriver { get; set; }
        public string ImageUrl { get; set; }
        public string MovementStatus { get; set; }
        public string PhotoId { get; set; }
        public string DriverImageUrl { get; set; }
        public string VideoId { get; set; }
        public long TripId { get; set; }

        public long CurrentPositionId { get; set; }

        public string MovementPeriodStart { get; set; }
        public string MovementPeriodEnd { get; set; }
        public List<int> MovementDays { get; set; }

        public CoreEnums.ServerSideEventType ServerSideEventType { get; set; }
        public CoreEnums.LibraryEventType LibraryEventType { get; set; }
        /// <summary>
        /// Set independently of the two event type enums, which always hold a value and keep their
        /// default when unassigned.
        /// </summary>
        public bool IsServerSideEvent { get; set; }

        public ModelZonedDateTime StartDate { get; set; }
        /// <summary>
        /// A list of URL and index pairs, unlike EventVideos.VideoUrls, which is a single string.
        /// </summary>
        public List<EventVideoLink> VideoUrls { get; set; }

        public bool HideEventValues { get; set; }

        public CoreConstants.ProviderType VideoProviderType { get; set; }
    }
}
