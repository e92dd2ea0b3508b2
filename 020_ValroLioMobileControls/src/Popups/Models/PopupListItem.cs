using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ValroLio.Mobile.Controls.Popups.Models;

public class PopupListItem
{
    public string Title { get; set; }
    public bool IsSelected { get; set; }
}

public class ListOfPopupListItem : List<PopupListItem> { }

/// <summary>A row of a select popup; a tap raises ItemTapped with the row's title.</summary>
public partial class PopupListViewItem : ObservableObject
{
    [ObservableProperty] private string _title;
    [ObservableProperty] private bool _isSelected;
    [ObservableProperty] private string _expandedIcon;

    public event EventHandler<string> ItemTapped;

    public ICommand TappedCommand => new Command<string>(title => ItemTapped?.Invoke(this, title));
}
