namespace TalsaTix.Core.Retries;

/// <summary>
/// Runs the action once more and lets its exception through.
/// </summary>
public sealed class NoRetryStrategy : RetryStrategy
{
    public NoRetryStrategy(bool loggingEnabled) : base(loggingEnabled, 0)
    {
    }

    protected override TimeSpan GetDelay(int currentRetryCount) => TimeSpan.Zero;
}
