namespace TalsaTix.Core.Entities;

/// <summary>
/// Domain names and entity types for assets.
/// </summary>
public static class AssetsDomain
{
    /// <summary>  
    /// The name of the asset domain.  
    /// </summary>  
    public const string Name = "Assets";

    /// <summary>  
    /// Defines constant values representing different entity types or roles in an asset descriptor.  
    /// </summary>  
    public static class EntityTypeOrRole
    {
        /// <summary>  
        /// Represents the entity type "Vehicle".  
        /// </summary>  
        public const string Vehicle = nameof(Vehicle);

        /// <summary>  
        /// Represents the entity type "Trailer".  
        /// </summary>  
        public const string Trailer = nameof(Trailer);

        /// <summary>  
        /// Represents the entity type "Beacon".  
        /// </summary>  
        public const string Beacon = nameof(Beacon);
    }
}
