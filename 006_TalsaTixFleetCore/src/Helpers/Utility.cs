/*
 * Formats how long ago a timestamp string was, as a localized relative-time phrase.
 */
using System;
using System.Globalization;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.Helpers
{
	public static class Utility
	{
		public static string LastUpdated(string dateString)
		{
			// The string is parsed with AdjustToUniversal so it can be compared with UtcNow;
			// unparseable input is returned unchanged.
			if (!DateTime.TryParse(dateString, null, DateTimeStyles.AdjustToUniversal, out DateTime eventTime))
				return dateString;
			
			var diff = DateTime.UtcNow.Subtract(eventTime);

			// For example, 1 day 3 h 5 m fails this test and goes to the next branch as 27 hours 5
			// minutes, while 2 days 4 h prints days, hours and minutes.
			if (diff.Days > 1){
                return string.Format("({0} {1} {2} {3} {4} {5} {6})", diff.Days, LanguageResolver.Days, diff.Hours, LanguageResolver.Hours, diff.Minutes, LanguageResolver.Minutes, LanguageResolver.Ago);
			}
			else if (diff.Hours >= 1 || diff.Days == 1) {
				return string.Format("({0} {1} {2} {3} {4})", ((diff.Days * 24) + diff.Hours), LanguageResolver.Hours, diff.Minutes, LanguageResolver.Minutes, LanguageResolver.Ago);
			}
			else {
				return string.Format("({0} {1} {2} )", diff.Minutes, LanguageResolver.Minutes, LanguageResolver.Ago);
			}
		}
	}
}
