namespace TalsaTix.Core.Entities;

/// <summary>
/// Group domain name and group kinds.
/// </summary>
public static class GroupsDomain
{
    /// <summary>  
    /// Represents the constant name used to identify the domain entity or context in the system.  
    /// </summary>  
    public const string Name = "Groups";

    /// <summary>
    /// The two kinds a group entity can take.
    /// </summary>
    public static class EntityTypeOrRole
    {
        /// <summary>  
        /// Represents the entity type "Site".  
        /// </summary>  
        public const string Site = nameof(Site);

        /// <summary>  
        /// Represents the group type "Group".  
        /// </summary>  
        public const string Group = nameof(Group);
    }
}
