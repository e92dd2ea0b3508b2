/*
 * Counts user actions within a time window taken from options and reports when the count reaches
 * the configured maximum.
 */
using Microsoft.Extensions.Options;
using ValroLio.Mobile.Core.Options;
using ValroLio.Mobile.Core.Services.Interfaces;

namespace ValroLio.Mobile.Core.Services;

public class TimedAllowedResponseService : ITimedAllowedResponseService
{
    private int _currentNumberOfActions;
    private DateTime? _startTime;

    public TimedAllowedResponseService(IOptions<TimedAllowedResponseOptions> options)
    {
        _startTime = null;
        MaxNumOfAllowedActions = options.Value.MaxNumOfAllowedActions;
        TimeOutPeriod = options.Value.TimeOutPeriod;
    }

    public int MaxNumOfAllowedActions { get; }

    public int TimeOutPeriod { get; }

    /// <summary>
    /// Example with max 3 and period 10 seconds: calls at 0, 2 and 4 seconds return false, false,
    /// true. A fourth call inside the window returns false, because the test is equality. A call
    /// after 10 seconds restarts the window at count 1 and returns false.
    /// </summary>
    public bool IsUserActionValid()
    {
        _startTime ??= DateTime.Now;
        _currentNumberOfActions++;
        if (_startTime.Value.AddSeconds(TimeOutPeriod) < DateTime.Now)
        {
            _currentNumberOfActions = 1;
            _startTime = DateTime.Now;
            return false;
        }
        return _currentNumberOfActions == MaxNumOfAllowedActions;
    }
}
