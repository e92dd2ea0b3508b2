/*
 * One selectable map refresh rate for a settings list, keyed by Name, with its display text
 * derived from MapRefreshRatesHelper.
 */
using TalsaTix.Fleet.Common;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Common {
	public class MapRefreshRate : ISettingListitem
	{
		public bool IsSelected { get; set; }

		public string Name { get; set; }

		public string Label { get; set; }

		

		public string DisplayName => MapRefreshRatesHelper.GetMapRefreshRateDisplayName(Name);

		public MapRefreshRate(string name)
		{
			Name = name;
		}
	}
}
