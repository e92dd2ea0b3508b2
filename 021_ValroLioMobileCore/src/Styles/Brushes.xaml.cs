/*
 * MAUI resource dictionary filled from the resources declared in its XAML file.
 */
namespace ValroLio.Mobile.Core.Styles;

public partial class Brushes : global::Microsoft.Maui.Controls.ResourceDictionary {

	public Brushes()
	{
		// Builds those XAML resources when the dictionary is constructed.
		InitializeComponent();
	}
}
