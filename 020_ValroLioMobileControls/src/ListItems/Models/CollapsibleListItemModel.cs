/*
 * View model for a list item, where Text raises change notifications through SetProperty and the
 * command property does not.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ValroLio.Mobile.Controls.ListItems.Models;

public class CollapsibleListItemModel : ObservableObject
{
    private string text;
    public string Text
    {
        get => text;
        set => SetProperty(ref text, value);
    }
    public Command? ActionTappedCommand { get; set; }
}
