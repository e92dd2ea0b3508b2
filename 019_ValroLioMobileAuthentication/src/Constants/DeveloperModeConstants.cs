/*
 * Tap count and time window in seconds that together govern developer mode.
 */
namespace ValroLio.Mobile.Authentication.Constants;

public class DeveloperModeConstants
{
	public const int DevModePeriodInSeconds = 10;
	public const int DevModeRequiredTaps = 7;
}
