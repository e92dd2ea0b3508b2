/*
 * Holds two fixed integer limits: an action count and a time-out period.
 */
namespace ValroLio.Mobile.Core.Constants
{
    public class TimedAllowedResponseConstants
    {
        public const int MaxNumOfAllowedActions = 7;

        public const int TimeOutPeriod = 10;
    }
}
