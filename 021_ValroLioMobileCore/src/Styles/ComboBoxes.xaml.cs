/*
 * Loads the combo box style resources declared in the matching XAML.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles;

public partial class ComboBoxes : ResourceDictionary
{
    public ComboBoxes()
    {
        InitializeComponent();
    }
}
