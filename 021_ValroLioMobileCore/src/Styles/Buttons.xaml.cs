using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace ValroLio.Mobile.Core.Styles;

/// <summary>
///     Resource dictionary holding the button styles used across the application's UI.
/// </summary>
public partial class Buttons : ResourceDictionary
{
    /// <summary>Initializes a new instance of the Buttons resource dictionary.</summary>
    public Buttons()
    {
        // Loads the styles declared in Buttons.xaml; without this call the dictionary stays empty.
        InitializeComponent();
    }
}
