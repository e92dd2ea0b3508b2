/*
 * Theme implementing IEssentialsTheme; its resources load from paired XAML.
 */
namespace ValroLio.Mobile.Core.Themes;

public partial class DarkTheme : IEssentialsTheme
{
    public DarkTheme()
    {
        InitializeComponent();
    }
}
