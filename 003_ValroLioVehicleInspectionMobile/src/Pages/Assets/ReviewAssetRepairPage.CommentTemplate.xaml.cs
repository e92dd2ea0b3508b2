/*
 * Builds one comment row of the repair review: a text item showing when the comment was created
 * and what it says, with a separator line below it, in a two-row grid.
 */
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;

namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class ReviewAssetRepairPage : ContentPageBase
{
    /// <summary>
    /// Each call builds new controls, so no two rows share an instance.
    /// </summary>
    Grid LoadDataTemplate()
    {
        // These resources are read once when the row is built; a missing key throws here.
        var listItemText = new ListItemText {
            Margin = (Thickness)Application.Current.Resources["StandardSpacingAll"],
            SubtitleStyle = (Style)Application.Current.Resources["H5"],
            TitleStyle = (Style)Application.Current.Resources["H6"],
            WrapSubtitleText = true,
        };
        // Both paths resolve against the row's binding context, not the page.
        listItemText.SetBinding(ListItemText.TitleProperty, new Binding("DateTimeCreated"));
        listItemText.SetBinding(ListItemText.SubtitleProperty, new Binding("Comment"));

        var horizontalLine = new BoxView();
        // Row 1 places the line under the text, which stays in row 0.
        Grid.SetRow(horizontalLine, 1);
        // Unlike the resources read above, this style stays bound and is reapplied if
        // HorizontalLine is replaced later.
        horizontalLine.SetDynamicResource(VisualElement.StyleProperty, "HorizontalLine");

        // With both rows Auto, the grid is only as tall as the text plus the line.
        return new Grid
        {
            RowDefinitions = [
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            ],
            Children = {
                listItemText,
                horizontalLine,
            },
        };
    }
}
