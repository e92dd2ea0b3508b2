/*
 * Defines key-based preference storage with typed reads, reads with a default, writes and
 * clearing.
 */
namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IGlobalPreferences
    {
        void Clear(string key);

        T Get<T>(string key);

        T Get<T>(string key, T defaultValue);

        void Set<T>(string key, T value);
    }
}
