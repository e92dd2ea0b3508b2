/*
 * Holds a cap on allowed actions and a timeout period.
 */
namespace ValroLio.Mobile.Core.Options
{
    public class TimedAllowedResponseOptions
    {
        public int MaxNumOfAllowedActions { get; set; }

        public int TimeOutPeriod { get; set; }
    }
}
