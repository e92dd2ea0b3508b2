/*
 * MAUI resource dictionary whose entries come from its paired XAML file.
 */
namespace ValroLio.Mobile.Core.Styles;

public partial class BoxViews : global::Microsoft.Maui.Controls.ResourceDictionary {

	public BoxViews()
	{
		// Loads the XAML-declared resources; skipping it leaves the dictionary empty.
		InitializeComponent();
	}
}
