using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

/// <summary>
/// Font family keys; the values are the aliases UseMobileCore registers the font files under.
/// </summary>
public partial class Fonts : ResourceDictionary
{
    public Fonts()
    {
        InitializeComponent();
    }
}
