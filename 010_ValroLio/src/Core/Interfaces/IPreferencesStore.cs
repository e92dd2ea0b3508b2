/*
 * Extends the obsolete preferences interface with a typed current value, a key override, clearing
 * and saving.
 */
namespace ValroLio.Core.Interfaces
{
    [System.Obsolete("To be removed in 2025.8")]
    public interface IPreferencesStore<T> : IApplicationPreferences
    {
        T Current { get; }

        void Clear();

        void OverrideKey(string key);

        void SaveCurrent();
    }
}
