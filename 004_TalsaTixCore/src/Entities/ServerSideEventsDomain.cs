namespace TalsaTix.Core.Entities;

/// <summary>
/// Domain name and entity types for server-side events.
/// </summary>
public static class ServerSideEventsDomain
{
    /// <summary>  
    /// The name of the server side events domain.  
    /// </summary>  
    public const string Name = "ServerSideEvents";

    /// <summary>
    /// Entity type or role names within server-side events.
    /// </summary>
    public static class EntityTypeOrRole
    {
        /// <summary>  
        /// Defines a constant representing the identifier for a rule entity type or role within the server-side events domain.  
        /// </summary>  
        public const string RuleId = nameof(RuleId);
    }
}
