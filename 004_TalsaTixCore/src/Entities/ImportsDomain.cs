namespace TalsaTix.Core.Entities;

/// <summary>
/// Unlike other domains, Name is taken from the class name, so it is "ImportsDomain", not
/// "Imports".
/// </summary>
public static class ImportsDomain
{
    /// <summary>  
    /// Defines the name constant for the ImportsDomain class.  
    /// </summary>  
    public const string Name = nameof(ImportsDomain);

    /// <summary>
    /// Names of import data sources.
    /// </summary>
    public static class DataSource
    {
        /// <summary>  
        /// Defines the PointerConnect constant for the TalsaTix.Core.Entities.ImportsDomain.DataSource class.  
        /// </summary>  
        public const string PointerConnect = nameof(PointerConnect);
    }
}
