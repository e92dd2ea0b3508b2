/*
 * Carries the settings for a map view (which trip, sub-trip, event or favourite to show, content,
 * trip option and share type, plus display text) as a mutable bag, and can produce a shallow copy
 * of itself through MakeCopy.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Core.ViewModels.Maps
{
    public class MapParameter
    {
        public ITripBaseModel SelectedTrip { get; set; }

        public MapContentType MapContentType { get; set; }

        public MapTripOption MapTripOption { get; set; }

        public MapShareType MapShareType { get; set; }

        public bool HasEvents { get; set; } = false;

        public bool IsDriver { get; set; } = false;

        public bool IsSubtrip { get; set; } = false;

        /// <summary>
        /// The id properties start at zero and keep that value unless a caller sets them.
        /// </summary>
        public long EventId { get; set; } = 0;

        public long FavouriteId { get; set; } = 0;

        public long SubTripId { get; set; } = 0;

        public long TripId { get; set; } = 0;

        public string AssociatedName { get; set; }

        public string Attachment { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string MovementStatus { get; set; }

        public string Name { get; set; }

        public string NotificationId { get; set; }

        /// <summary>
        /// These reference-typed members stay null until assigned, so code reading them must handle
        /// null.
        /// </summary>
        public ExtendedPositionEntity FavouritePosition { get; set; } = null;

        public List<TripEntity> TripData { get; set; } = null;

        public TripEventViewModel TripEvent { get; set; } = null;

        /// <summary>
        /// MemberwiseClone copies field values only, so the copy shares SelectedTrip, TripData,
        /// TripEvent and FavouritePosition with the original; adding to TripData through either
        /// instance changes both.
        /// </summary>
        internal MapParameter MakeCopy()
        {
            return (MapParameter)MemberwiseClone();
        }

    }
}
