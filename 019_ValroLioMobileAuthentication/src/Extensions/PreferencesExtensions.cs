using System.Text.Json;

namespace ValroLio.Mobile.Authentication.Extensions;

/// <summary>
/// Keeps objects in the device preferences as JSON text.
/// </summary>
public static class PreferencesExtensions
{
    /// <summary>
    /// Returns default when nothing is stored under the key or the stored text is not a T.
    /// </summary>
    public static T TryGetLocalStorage<T>(this IPreferences preferences, string key)
    {
        var json = preferences.Get<string?>(key, null);
        if (string.IsNullOrEmpty(json))
        {
            return default;
        }

        try
        {
            return JsonSerializer.Deserialize<T>(json);
        }
        catch (JsonException)
        {
            return default;
        }
    }

    public static void SetLocalStorage<T>(this IPreferences preferences, string key, T value)
    {
        preferences.Set(key, JsonSerializer.Serialize(value));
    }
}
