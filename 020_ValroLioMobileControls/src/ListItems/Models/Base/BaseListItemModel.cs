using CommunityToolkit.Mvvm.ComponentModel;

namespace ValroLio.Mobile.Controls.ListItems.Models.Base;

/// <summary>Base of the list row models: rows notify the list of changed values.</summary>
public class BaseListItemModel : ObservableObject
{
}
