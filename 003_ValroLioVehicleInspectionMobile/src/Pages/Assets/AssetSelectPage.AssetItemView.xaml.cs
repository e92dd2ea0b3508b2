/*
 * Builds one asset row for the asset selection page in code, as a list item with an action above a
 * separator line, and takes its margins from thickness resources looked up by key.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Languaging;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

[ExcludeFromCodeCoverage(Justification = "XAML page, cannot be unit tested.")]
public partial class AssetSelectPage : ContentPageBase
{
    /// <summary>
    /// Builds the view of a single asset row: the list item followed by a horizontal separator line.
    /// </summary>
    private View CreateAssetItemView()
    {
        var container = new StackLayout
        {
            Margin = GetStaticResource<Thickness>("QuarterSpacingVertical")
        };

        var listItem = new ListItemWithAction
        {
            Margin = GetStaticResource<Thickness>("HalfSpacingBottom")
        };
        container.Children.Add(listItem);

        var separator = new BoxView();
        // The style is bound by key, not copied, so the separator picks up later changes to the
        // HorizontalLine resource.
        separator.SetDynamicResource(VisualElement.StyleProperty, "HorizontalLine");
        container.Children.Add(separator);

        return container;
    }

    private T GetStaticResource<T>(string key)
    {
        // Page resources win over application ones; with no current application the `?? false`
        // counts the key as not found.
        if (Resources.TryGetValue(key, out var value)
            || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
        {
            return (T)value;
        }

        // A missing key yields default, so a Thickness margin falls back to zero on every side.
        return default;
    }
}
