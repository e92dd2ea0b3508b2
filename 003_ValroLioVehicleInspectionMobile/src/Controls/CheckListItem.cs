/*
 * Builds the live checklist row entirely in code, binding each child to a property of the row's
 * BindingContext. Which control set shows is decided by the IsButtonType converter reading
 * ButtonType. The pass and fail buttons colour themselves through data triggers on Status. Styles
 * and icons come from dynamic resource keys, so the app's resource dictionary must define them or
 * those properties stay unset.
 */
using Microsoft.Maui.Controls.Internals;
using ValroLio.VehicleInspection.Mobile.Controls.Buttons.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Enums;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Controls;

/// <summary>
/// A step of the inspection in progress (bound to a CheckListItemModel): pass and fail buttons,
/// or a pencil for a step answered in text, comment and photo marks, and the validation banner.
/// A tap on the row runs CheckListItemClickedCommand; every command gets the model.
/// </summary>
public class CheckListItem : ContentView
{
    public CheckListItem()
    {
        var title = new Label();
        title.SetDynamicResource(StyleProperty, "H6Bold");
        title.SetBinding(Label.TextProperty, nameof(CheckListItemModel.Title));

        var subtitle = new Label();
        subtitle.SetDynamicResource(StyleProperty, "H6");
        subtitle.SetBinding(Label.TextProperty, nameof(CheckListItemModel.Subtitle));

        var response = new Label();
        response.SetDynamicResource(StyleProperty, "H6");
        response.SetBinding(Label.TextProperty, nameof(CheckListItemModel.TextResponse));
        // Shown only for text steps, so a pass/fail step hides this label even when TextResponse
        // holds a value.
        response.SetBinding(IsVisibleProperty, nameof(CheckListItemModel.IsTextStep));

        // Passes seven model values on to CommentAndPhotoItem, with PhotoCount as its badge
        // number.
        var marks = new CommentAndPhotoItem();
        marks.SetBinding(CommentAndPhotoItem.IsCommentSetProperty, nameof(CheckListItemModel.IsCommentSet));
        marks.SetBinding(CommentAndPhotoItem.ShowCommentRequiredProperty, nameof(CheckListItemModel.ShowCommentRequired));
        marks.SetBinding(CommentAndPhotoItem.ShowCommentSectionProperty, nameof(CheckListItemModel.ShowCommentSection));
        marks.SetBinding(CommentAndPhotoItem.IsPhotoSetProperty, nameof(CheckListItemModel.IsPhotoSet));
        marks.SetBinding(CommentAndPhotoItem.ShowPhotoRequiredProperty, nameof(CheckListItemModel.ShowPhotoRequired));
        marks.SetBinding(CommentAndPhotoItem.ShowPhotoSectionProperty, nameof(CheckListItemModel.ShowPhotoSection));
        marks.SetBinding(CommentAndPhotoItem.BadgeNumberProperty, nameof(CheckListItemModel.PhotoCount));

        var banner = new Label();
        banner.SetDynamicResource(StyleProperty, "ValidationError");
        banner.SetBinding(Label.TextProperty, nameof(CheckListItemModel.ValidationBannerText));
        banner.SetBinding(IsVisibleProperty, nameof(CheckListItemModel.ShowBanner));

        // A colour key applies only while Status equals that button's status. For example, Status
        // Passed fills the check button with Success and leaves the close button in its base
        // style.
        var pass = CreateButton("CheckIcon", nameof(CheckListItemModel.CheckPassClickCommand), CheckStatus.Passed, "Success");
        var fail = CreateButton("CloseIcon", nameof(CheckListItemModel.CheckFailClickCommand), CheckStatus.Failed, "Danger");
        var passFail = new HorizontalStackLayout { Spacing = 8, Children = { pass, fail } };
        // Shown only when ButtonType is PassAndFail. The pencil uses the opposite test, so for
        // either enum member exactly one of the two is visible.
        passFail.SetBinding(IsVisibleProperty, new Binding(nameof(CheckListItemModel.ButtonType), converter: new IsButtonType(CheckListButtonType.PassAndFail)));

        var pencil = new Button();
        pencil.SetDynamicResource(Button.TextProperty, "EditIcon");
        pencil.SetDynamicResource(StyleProperty, "IconButton");
        pencil.SetBinding(Button.CommandProperty, nameof(CheckListItemModel.CheckTextClickedCommand));
        pencil.SetBinding(Button.CommandParameterProperty, ".");
        pencil.SetBinding(IsVisibleProperty, new Binding(nameof(CheckListItemModel.ButtonType), converter: new IsButtonType(CheckListButtonType.Pencil)));

        // passFail and pencil share one cell and overlap, with visibility keeping one of them
        // shown. Column 1 is Auto, so the buttons take only their own width.
        var buttons = new Grid { VerticalOptions = LayoutOptions.Center, Children = { passFail, pencil } };
        Grid.SetColumn(buttons, 1);

        // Divider in row 1, spanning both columns beneath the text and the buttons.
        var line = new BoxView();
        line.SetDynamicResource(StyleProperty, "HorizontalLine");
        Grid.SetRow(line, 1);
        Grid.SetColumnSpan(line, 2);

        // Attached to the outer grid, so it covers the whole row, text column included.
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CheckListItemModel.CheckListItemClickedCommand));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        // The Star column takes whatever width the Auto button column leaves. Row 0 holds the text
        // and buttons, and row 1 the divider.
        Content = new Grid
        {
            Padding = new Thickness(16, 8),
            ColumnSpacing = 8,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            Children = { new VerticalStackLayout { Spacing = 4, Children = { title, subtitle, response, marks, banner } }, buttons, line },
            GestureRecognizers = { tap }
        };
    }

    /// <summary>
    /// A round button that takes its colour when the step has the given status.
    /// </summary>
    static Button CreateButton(string icon, string commandPath, CheckStatus status, string colourKey)
    {
        var button = new Button();
        button.SetDynamicResource(Button.TextProperty, icon);
        button.SetDynamicResource(StyleProperty, "RoundActionButton");
        button.SetBinding(Button.CommandProperty, commandPath);
        button.SetBinding(Button.CommandParameterProperty, ".");
        // While Status differs from the given value, the setters are undone and the button falls
        // back to its RoundActionButton look.
        var chosen = new DataTrigger(typeof(Button)) { Binding = new Binding(nameof(CheckListItemModel.Status)), Value = status };
        chosen.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = new DynamicResource(colourKey) });
        chosen.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("Background") });
        button.Triggers.Add(chosen);
        return button;
    }

    /// <summary>
    /// Gives true only when the value is a CheckListButtonType equal to the one given; null or any
    /// other type gives false. ConvertBack throws, because IsVisible bindings here never write
    /// back.
    /// </summary>
    sealed class IsButtonType(CheckListButtonType type) : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is CheckListButtonType t && t == type;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
