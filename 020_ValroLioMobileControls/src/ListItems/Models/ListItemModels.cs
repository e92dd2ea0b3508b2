/*
 * Row models for the list-item controls. Each [ObservableProperty] field makes the
 * CommunityToolkit generator emit a public property, with the name minus the underscore and
 * capitalised, that raises PropertyChanged from the ObservableObject base; this is why each class
 * is partial. The commands are set by whoever builds the rows, so handling stays with the view
 * model.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Controls.ListItems.Enums;
using ValroLio.Mobile.Controls.ListItems.Models.Base;

namespace ValroLio.Mobile.Controls.ListItems.Models;

/// <summary>Row of ListItemWithAction; a tap runs ActionTappedCommand with the row.</summary>
public partial class ActionListItemModel : BaseListItemModel
{
    /// <summary>
    /// Generates Id, which raises PropertyChanged when the value changes.
    /// </summary>
    [ObservableProperty] private long _id;
    [ObservableProperty] private string _assetId;
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _actionText;
    [ObservableProperty] private Color _actionColour;
    [ObservableProperty] private bool _showChevronIcon;
    [ObservableProperty] private ICommand _actionTappedCommand;
}

/// <summary>Row of ListItemWithBadge; no badge number hides the badge.</summary>
public partial class BadgeListItemModel : BaseListItemModel
{
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    /// <summary>
    /// Null is the no-badge case, unlike 0, which is a number.
    /// </summary>
    [ObservableProperty] private int? _badgeNumber;
    [ObservableProperty] private Color _badgeColour;
    /// <summary>
    /// Defaults to one digit; with BadgeNumberConverter, a number of 12 would then show as "9+".
    /// </summary>
    [ObservableProperty] private int _digitLimit = 1;
    [ObservableProperty] private ICommand _tappedCommand;
}

/// <summary>Row of ListItemWithCheckbox; the tap command decides whether IsSelected flips.</summary>
public partial class CheckboxListItemModel : BaseListItemModel
{
    /// <summary>
    /// Here AssetId is a long, while in ActionListItemModel it is a string.
    /// </summary>
    [ObservableProperty] private long _assetId;
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private ICommand _tappedCommand;
}

/// <summary>Row of ListItemWithIcon; a tap runs ActionTappedCommand with the title.</summary>
public partial class IconListItemModel : BaseListItemModel
{
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _iconName;
    [ObservableProperty] private Color _iconColour;
    [ObservableProperty] private ICommand _actionTappedCommand;
}

public partial class ImageListItemModel : BaseListItemModel
{
    /// <summary>
    /// A row with an image; ImageUrl holds the address as text.
    /// </summary>
    [ObservableProperty] private long _id;
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _imageUrl;
}

/// <summary>Row of ListItemWithStatus: texts beside (or, vertical, above) a status badge.</summary>
public partial class StatusListItemModel : BaseListItemModel
{
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _note;
    [ObservableProperty] private string _statusText;
    [ObservableProperty] private StatusBadgeType _statusType;
    /// <summary>
    /// True places the badge under the texts instead of beside them.
    /// </summary>
    [ObservableProperty] private bool _isVerticalLayout;
}

public partial class ValueListItemModel : BaseListItemModel
{
    /// <summary>
    /// The row model shown by ListItemWithValueAndLine through ListItemWithValue.
    /// </summary>
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _value;
}

/// <summary>Row of RoundedListItem; a tap runs ActionTappedCommand with the row.</summary>
public partial class RoundedListItemModel : BaseListItemModel
{
    [ObservableProperty] private long _id;
    [ObservableProperty] private string _title;
    [ObservableProperty] private string _subtitle;
    [ObservableProperty] private string _note;
    [ObservableProperty] private string _additionalText;
    /// <summary>
    /// None, Ok or Pending.
    /// </summary>
    [ObservableProperty] private ActionStatusType _actionStatus;
    [ObservableProperty] private ICommand _actionTappedCommand;
}
