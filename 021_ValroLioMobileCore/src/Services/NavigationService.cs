using System.Net;
using ValroLio.Mobile.Core.Services.Interfaces;

namespace ValroLio.Mobile.Core.Services;

/// <summary>
/// Shell navigation: routes go to Shell.Current, URLs to the launcher and settings to the app's
/// settings screen.
/// </summary>
public class NavigationService : INavigationService
{
    public Page CurrentPage => Shell.Current?.CurrentPage;

    public Task GoToAsync(string route) => Shell.Current.GoToAsync(route);

    public Task GoToAsync(string route, Dictionary<string, object> parameters) => Shell.Current.GoToAsync(route, parameters);

    public Task<bool> OpenUrlAsync(string url) => Launcher.Default.OpenAsync(url);

    /// <summary>
    /// Example: ("mixdashboard://", "TripsPage", "app://home", "id=5") gives
    /// "mixdashboard://TripsPage?ReturnUrl=app%3A%2F%2Fhome&amp;id=5".
    /// </summary>
    public string ProcessNavigationUrl(string appRoute, string pageName, string returnUrl, string parameters)
    {
        var query = new List<string>();
        if (!string.IsNullOrWhiteSpace(returnUrl))
            query.Add($"ReturnUrl={Uri.EscapeDataString(returnUrl)}");
        if (!string.IsNullOrWhiteSpace(parameters))
            query.Add(parameters.TrimStart('?', '&'));

        var url = $"{appRoute}{pageName}";
        return query.Count == 0 ? url : $"{url}?{string.Join("&", query)}";
    }

    /// <summary>
    /// "a=1&amp;b=x%20y" (a leading "?" is allowed) gives { a: "1", b: "x y" }; a later repeat of a
    /// name wins.
    /// </summary>
    public Dictionary<string, object> ProcessNavigationParameters(string parameters)
    {
        var result = new Dictionary<string, object>();
        if (string.IsNullOrWhiteSpace(parameters))
            return result;

        foreach (var pair in parameters.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split('=', 2);
            result[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
        }

        return result;
    }

    public Task PopAsync() => Shell.Current.Navigation.PopAsync();

    public Task PopModalAsync() => Shell.Current.Navigation.PopModalAsync();

    public void ShowSettings() => AppInfo.Current.ShowSettingsUI();
}
