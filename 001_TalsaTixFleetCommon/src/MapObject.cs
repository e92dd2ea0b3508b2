/*
 * Carries what a map view should show: the content, trip option and view type, the focused
 * favourite, trip, subtrip or event ids and labels, trip data, and notification flags. MakeCopy
 * and CreateDefault are its only behaviour.
 */
using System.Collections.Generic;

namespace TalsaTix.Fleet.Common
{
    public class MapObject
    {
        public MapContentType MapContentType { get; set; }
        public MapTripOption MapTripOption { get; set; }
        public MapViewType MapViewType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string AssociatedName { get; set; }

        public string ImageUrl { get; set; }
        public string MovementStatus { get; set; }
        public long FavouriteId { get; set; }
        public bool IsDriver { get; set; }
        public long TripId { get; set; }
        public List<long> TripIds { get; set; }
        public long SubTripId { get; set; }
        public bool IsSubtrip { get; set; }
        public long SubtripAssetId { get; set; }
        public long EventId { get; set; }
        public string Trip { get; set; }
        public string SubTrip { get; set; }
        public string TripEvent { get; set; }
        public string FavouritePosition { get; set; }        

        public List<TripEntity> TripData { get; set; }

        public string Attachment { get; set; }
        public bool ClearMap { get; set; }
        
        //Push Notifications
        public bool ShowNotification { get; set; }
        public string NotificationId { get; set; }
        
        public bool HasEvents { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Value fields are duplicated, but the TripIds and
        /// TripData lists are the same objects, so editing a list through the copy also changes the
        /// original.
        /// </summary>
        public MapObject MakeCopy() => (MapObject)MemberwiseClone();

        /// <summary>
        /// Returns a fresh instance with every property at its default value: null, zero or false.
        /// </summary>
        public static MapObject CreateDefault() => new MapObject();
    }
}
