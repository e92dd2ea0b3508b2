namespace ValroLio.Core.Interfaces
{
    /// <summary>
    /// Allows for preferences / settings to be loaded and saved projects in an environment agnostic way
    /// </summary>
    [System.Obsolete("To be removed in 2025.8")]
    public interface IApplicationPreferences
    {
        void Clear<T>(string key = null);

        /// <summary>
        /// A null key lets the implementation choose a default key.
        /// </summary>
        T Load<T>(string key = null);

        void Save<T>(T settings, string key = null);
    }
}
