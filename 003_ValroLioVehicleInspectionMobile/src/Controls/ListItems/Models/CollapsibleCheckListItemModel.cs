/*
 * Groups history checklist items under a heading that starts collapsed with an empty list, and
 * ActionTappedCommand flips IsCollapsed on each tap.
 */
namespace ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

using System.Windows.Input;
using global::ValroLio.Mobile.Controls.ListItems.Models.Base;
using MvvmHelpers;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.ComponentModel;

public partial class CollapsibleCheckListItemModel : BaseListItemModel
{
    [ObservableProperty]
    string _text;

    [ObservableProperty]
    bool _isCollapsed;

    [ObservableProperty]
    ObservableRangeCollection<HistoryCheckListItemModel> _checklistDisplay;

    public CollapsibleCheckListItemModel()
    {
        IsCollapsed = true;
        ChecklistDisplay = new ObservableRangeCollection<HistoryCheckListItemModel>();
    }

    #region Properties

    /// <summary>
    /// The getter builds a new Command on every read, though each instance toggles the same flag.
    /// </summary>
    public ICommand ActionTappedCommand => new Command(() => IsCollapsed = !IsCollapsed);

    #endregion
}
