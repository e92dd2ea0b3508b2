/*
 * Code-behind for a vertical stack layout whose children come from its XAML markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace ValroLio.Mobile.Controls
{
    public partial class BadgeHeaderItemControlTemplate : VerticalStackLayout
    {
        public BadgeHeaderItemControlTemplate()
        {
            // Builds the child elements from markup, so it must run before any of them are
            // accessed.
            InitializeComponent();
        }
    }
}
