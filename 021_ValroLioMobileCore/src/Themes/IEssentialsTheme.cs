namespace ValroLio.Mobile.Core.Themes;

/// <summary>
/// Marks a resource dictionary as an app theme, so ThemeManager keeps at most one merged.
/// </summary>
public interface IEssentialsTheme
{
}
