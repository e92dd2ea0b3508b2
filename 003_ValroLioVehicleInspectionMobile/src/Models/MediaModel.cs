using ValroLio.VehicleInspection.Mobile.Enums;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    /// <summary>
    /// This repeats MediaBaseModel member for member but does not derive from it, so the two must
    /// be kept in step by hand.
    /// </summary>
    public class MediaModel
    {
        /// <summary>
        /// Organisation that the media item belongs to
        /// </summary>
        public long OrganisationId { get; set; }

        /// <summary>
        /// Entity type that the media item links to 
        /// </summary>
        public MediaEntityType Entity { get; set; }

        /// <summary>
        /// Record Id of the specified entity 
        /// </summary>
        public long EntityId { get; set; }

        /// <summary>
        /// Name of the media file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Indicates if a media item is a thumbnail preview
        /// </summary>
        public bool IsThumbnail { get; set; }

        /// <summary>
        /// File in byte
        /// </summary>
        public byte[] MediaFile { get; set; }
    }
}
