namespace TalsaTix.Fleet.Utilities.Platform.Settings
{
    /// <summary>
    /// The platform's key/value settings store.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// The stored value of key, or defaultValue when the key is not stored.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue = default);

        /// <summary>
        /// Stores value under key; true when the stored value changed.
        /// </summary>
        bool AddOrUpdateValue<T>(string key, T value);
    }
}
