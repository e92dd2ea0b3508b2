/*
 * Backs a MAUI resource dictionary whose entries are declared in XAML.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles
{
	public partial class Labels : ResourceDictionary
	{
		public Labels()
		{
			// Loads the XAML-declared resources into this dictionary.
			InitializeComponent();
		}
	}
}
