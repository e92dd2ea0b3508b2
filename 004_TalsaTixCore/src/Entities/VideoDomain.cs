namespace TalsaTix.Core.Entities;

/// <summary>
/// Domain name and entity types for video.
/// </summary>
public static class VideoDomain
{
    /// <summary>  
    /// The name of the video domain.  
    /// </summary>  
    public const string Name = "Video";

    /// <summary>
    /// Entity type or role names within the video domain.
    /// </summary>
    public static class EntityTypeOrRole
    {
        /// <summary>  
        /// Represents the entity type or role for a video.  
        /// </summary>  
        public const string Video = nameof(Video);

        /// <summary>  
        /// Represents the entity type or role for an asset.  
        /// </summary>  
        public const string Asset = nameof(Asset);

        /// <summary>  
        /// Represents the entity type or role for data usage.  
        /// </summary>  
        public const string DataUsage = nameof(DataUsage);
    }
}
