/*
 * Contract for moving between pages by route, with or without a parameter dictionary. It also pops
 * pages and modals, opens URLs and settings, and builds route strings and parameter dictionaries
 * from text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.Mobile.Core.Constants;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface INavigationService
    {
        Page CurrentPage { get; }
        Task GoToAsync(string route);
        Task GoToAsync(string route, Dictionary<string, object> parameters);
        Task<bool> OpenUrlAsync(string url);
        string ProcessNavigationUrl(string appRoute, string pageName, string returnUrl, string parameters);
        Dictionary<string, object> ProcessNavigationParameters(string parameters);
        Task PopAsync();
        Task PopModalAsync();
        void ShowSettings();
    }
}
