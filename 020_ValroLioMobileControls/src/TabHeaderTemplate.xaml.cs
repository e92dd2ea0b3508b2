/*
 * Code-behind for a grid whose children and layout are built from its paired XAML markup.
 */
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;

namespace ValroLio.Mobile.Controls
{
    public partial class TabHeaderTemplate:Grid
    {
        public TabHeaderTemplate()
        {
            InitializeComponent();

        }
    }
}
