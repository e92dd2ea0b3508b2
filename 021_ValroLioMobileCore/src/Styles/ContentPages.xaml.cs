/*
 * Code-behind for a MAUI resource dictionary filled from its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles {
	public partial class ContentPages : ResourceDictionary {
		public ContentPages ()
		{
			// Loads the XAML-declared resources into this dictionary.
			InitializeComponent ();
		}
	}
}
