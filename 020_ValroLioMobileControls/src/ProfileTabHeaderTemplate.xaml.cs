/*
 * Code-behind for a vertical stack layout whose content is built from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Controls
{
    public partial class ProfileTabHeaderTemplate:VerticalStackLayout
    {
        public ProfileTabHeaderTemplate()
        {
            InitializeComponent();
           
        }
    }
}
