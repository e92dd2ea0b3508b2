/*
 * Builds the read-only row for a finished inspection in code. Unlike CheckListItem, it has no
 * answer buttons, and its result button takes both text and style from the model. Each comment or
 * photo section is bound to the same flag as its Is*Set mark, so a section shows only when
 * something was recorded.
 */
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Controls;

/// <summary>
/// A step of a past inspection (bound to a HistoryCheckListItemModel): title, answer, comment and
/// photo marks, and the result icon; a tap runs CheckListItemClickedCommand with the model.
/// </summary>
public class HistoryCheckListItem : ContentView
{
    public HistoryCheckListItem()
    {
        var title = new Label();
        title.SetDynamicResource(StyleProperty, "H6Bold");
        title.SetBinding(Label.TextProperty, nameof(HistoryCheckListItemModel.Title));

        var subtitle = new Label();
        subtitle.SetDynamicResource(StyleProperty, "H6");
        subtitle.SetBinding(Label.TextProperty, nameof(HistoryCheckListItemModel.Subtitle));

        var response = new Label();
        response.SetDynamicResource(StyleProperty, "H6");
        response.SetBinding(Label.TextProperty, nameof(HistoryCheckListItemModel.TextResponse));
        // Keys on a recorded answer being present, where the live row keys on the step type.
        response.SetBinding(IsVisibleProperty, nameof(HistoryCheckListItemModel.IsTextResponseSet));

        var marks = new CommentAndPhotoItem();
        marks.SetBinding(CommentAndPhotoItem.IsCommentSetProperty, nameof(HistoryCheckListItemModel.IsCommentSet));
        marks.SetBinding(CommentAndPhotoItem.ShowCommentSectionProperty, nameof(HistoryCheckListItemModel.IsCommentSet));
        marks.SetBinding(CommentAndPhotoItem.IsPhotoSetProperty, nameof(HistoryCheckListItemModel.IsPhotoSet));
        marks.SetBinding(CommentAndPhotoItem.ShowPhotoSectionProperty, nameof(HistoryCheckListItemModel.IsPhotoSet));
        marks.SetBinding(CommentAndPhotoItem.BadgeNumberProperty, nameof(HistoryCheckListItemModel.PhotoCount));

        // No command is bound, so this button only displays the result.
        var result = new Button { VerticalOptions = LayoutOptions.Center };
        result.SetBinding(Button.TextProperty, nameof(HistoryCheckListItemModel.ButtonText));
        // ButtonStyle must supply a Style object itself, not a resource key.
        result.SetBinding(StyleProperty, nameof(HistoryCheckListItemModel.ButtonStyle));
        Grid.SetColumn(result, 1);

        var line = new BoxView();
        line.SetDynamicResource(StyleProperty, "HorizontalLine");
        Grid.SetRow(line, 1);
        Grid.SetColumnSpan(line, 2);

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(HistoryCheckListItemModel.CheckListItemClickedCommand));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        // Horizontal padding is 0 here, against 16 in CheckListItem.
        Content = new Grid
        {
            Padding = new Thickness(0, 8),
            ColumnSpacing = 8,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            Children = { new VerticalStackLayout { Spacing = 4, Children = { title, subtitle, response, marks } }, result, line },
            GestureRecognizers = { tap }
        };
    }
}
