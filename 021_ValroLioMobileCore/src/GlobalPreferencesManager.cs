/*
 * Stores typed preferences as strings through the phone account manager: strings stay as they are,
 * other types go through System.Text.Json, and read failures are logged and replaced by the
 * caller's default.
 */
using System;
using System.Text.Json;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Managers;
using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Core;

internal class GlobalPreferencesManager(ILogger<GlobalPreferencesManager> logger, IPhoneAccountManager phoneAccountManager) : TalsaTixManager, IGlobalPreferences
{
    /// <summary>
    /// Writes an empty string instead of removing the entry, so Get later returns "" for strings
    /// and, since parsing "" as JSON throws, the default for other types.
    /// </summary>
    public void Clear(string key) => phoneAccountManager.SetSetting(key, string.Empty);

    public T Get<T>(string key) => Get<T>(key, default);

    public T? Get<T>(string key, T? defaultValue)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            logger.LogWarning("Key not found: {key}", key);
            // A blank key yields default(T), not the supplied defaultValue.
            return default;
        }

        var value = phoneAccountManager.GetSetting(key);
        if (value == null) // We didn't find a value, return the default
        {
            return defaultValue;
        }

        if (typeof(T) == typeof(string))
        {
            return (T)Convert.ChangeType(value, typeof(T));
        }

        T result;
        try
        {
            result = (T)JsonSerializer.Deserialize<T>(value)!;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "{message}", exception.Message);
            result = (T)defaultValue!;
        }

        return result;
    }

    public void Set<T>(string key, T value)
    {
        // Null values and blank keys are silently ignored, leaving any stored value unchanged.
        if (string.IsNullOrWhiteSpace(key) || value == null)
        {
            return;
        }

        var stringValue = typeof(T) == typeof(string) ? value.ToString() : JsonSerializer.Serialize(value);

        phoneAccountManager.SetSetting(key, stringValue!);
    }
}
