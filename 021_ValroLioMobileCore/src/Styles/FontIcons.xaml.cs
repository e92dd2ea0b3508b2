using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

/// <summary>
/// Font icons.
/// </summary>
public partial class FontIcons : ResourceDictionary
{
    /// <summary>
    /// Name of the file containing these resources.
    /// </summary>
    public const string File = "TalsaTix-FontIcons.ttf";

    /// <summary>
    /// XAML reads this through x:Static under the key FontIconAlias.
    /// </summary>
    public const string Alias = "MFI";

    public FontIcons()
    {
        InitializeComponent();
    }
}
