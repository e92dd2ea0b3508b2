using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Themes;

namespace ValroLio.Mobile.Core.Managers
{
    public static class ThemeManager
    {
        /// <summary>
        /// Used to dynamically switch themes
        /// </summary>
        public static void LoadTheme<TTheme>() where TTheme : ResourceDictionary, IEssentialsTheme, new()
        {
            // retrieve application's current dictionary
            var resourcesDictionaries = Application.Current!.Resources.MergedDictionaries;
            // Returning early keeps the same theme from being stacked twice when it is already
            // merged.
            if (resourcesDictionaries is null || IsThemeLoaded<TTheme>())
            {
                return;
            }

            // Every IEssentialsTheme is dropped before the add, so at most one such theme stays
            // merged.
            RemoveExistingThemesFromDictionary(resourcesDictionaries);

            resourcesDictionaries.Add(new TTheme());
        }

        public static bool IsThemeLoaded<T>() where T : IEssentialsTheme
        {
            // Matches the exact type only, so a subclass of T does not count as loaded.
            return Application.Current!.Resources.MergedDictionaries.Any(x => x.GetType() == typeof(T));
        }

        /// <summary>
        /// Removes existing IEssentialsTheme themes from the ResourceDictionaries if they exist.
        /// </summary>
        /// <param name="resourceDictionaries">List of ResourceDictionaries where IEssentialsTheme themes will be deleted (if they exist)</param>
        public static void RemoveExistingThemesFromDictionary(ICollection<ResourceDictionary> resourceDictionaries)
        {
            // Candidates are read from the application's merged dictionaries, not from the passed
            // collection, and copied to a list before removal so the loop does not iterate a
            // collection it changes.
            foreach (var existingTheme in Application.Current.Resources.MergedDictionaries?.OfType<IEssentialsTheme>()
                .Select(x => (ResourceDictionary)x).ToList())
            {
                resourceDictionaries.Remove(existingTheme);
            }
        }
    }
}
