using System.Linq;
using ValroLio.Config.Constants;

namespace ValroLio.Config.Shared.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="ConfigChangedEvent"/> to simplify checking whether an event value
	/// belongs to a provided set of candidate events.
	/// </summary>
	public static class ConfigChangedEventExtensions
	{
		/// <summary>
		/// Determines whether the specified <see cref="ConfigChangedEvent"/> value exists within a provided set.
		/// </summary>
		/// <param name="changedEvent">The event value to test.</param>
		/// <param name="values">The set of config changed event values to test against.</param>
		/// <returns><c>true</c> if <paramref name="changedEvent"/> is present in <paramref name="values"/>; otherwise, <c>false</c>.</returns>
		/// <remarks>
		/// This is a fluent helper to avoid repeated ternary operators or verbose OR/AND conditions.
		/// Example:
		/// <code>
		/// if (configChangedEvent.In(ConfigChangedEvent.Updated, ConfigChangedEvent.Refreshed)) { ... }
		/// </code>
		/// </remarks>
		public static bool In(this ConfigChangedEvent changedEvent, params ConfigChangedEvent[] values)
		{
			// An empty values array always gives false; a null array makes Contains throw
			// ArgumentNullException.
			return values.Contains(changedEvent);
		}
	}
}
