namespace ValroLio.Mobile.Core.Services.Interfaces
{
    /// <summary>
    /// Limits how often a user action can be repeated within a time window.
    /// </summary>
    public interface ITimedAllowedResponseService
    {
        int MaxNumOfAllowedActions { get; }
        int TimeOutPeriod { get; }

        //This is used to validate that a user isn't spam clicking on something.
        bool IsUserActionValid();
    }
}
