/*
 * Resource dictionary whose entries load from its paired XAML at construction.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

public partial class Borders : ResourceDictionary
{
    public Borders()
    {
        InitializeComponent();
    }
}
