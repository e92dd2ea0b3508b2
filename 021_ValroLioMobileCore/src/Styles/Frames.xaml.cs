/*
 * Code-behind for a .NET MAUI resource dictionary; the constructor fills it from its paired XAML.
 */
using Microsoft.Maui.Controls;
namespace ValroLio.Mobile.Core.Styles;
public partial class Frames : ResourceDictionary
{
  public Frames()
  {
    // Until this generated call runs, the dictionary holds no resources.
    InitializeComponent();
  }
}
