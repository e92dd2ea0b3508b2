/*
 * Resource dictionary that loads its XAML-declared resources whenever an instance is constructed.
 */
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Styles
{
	public partial class Telerik : ResourceDictionary
	{
		public Telerik() => InitializeComponent();
	}
}
