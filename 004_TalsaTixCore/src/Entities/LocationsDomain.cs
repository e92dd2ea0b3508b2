namespace TalsaTix.Core.Entities;

/// <summary>
/// Has no Name constant, only classifications.
/// </summary>
public static class LocationsDomain
{
    /// <summary>
    /// Same values as the Public and Private classifications in the people domain.
    /// </summary>
    public static class Classification
    {
        /// <summary>  
        /// Defines a constant representing a public classification in the locations domain.  
        /// </summary>  
        public const string Public = nameof(Public);

        /// <summary>  
        /// Defines a constant representing a private classification in the locations domain.  
        /// </summary>  
        public const string Private = nameof(Private);
    }
}
