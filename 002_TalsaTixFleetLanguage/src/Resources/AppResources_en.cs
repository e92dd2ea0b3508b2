namespace TalsaTix.Fleet.Language.Resources {
    /// <summary>
    ///   The "en" class of LanguageResolver's English pass; its strings are in AppResources_en.resx.
    /// </summary>
    internal class AppResources_en {
    }
}
