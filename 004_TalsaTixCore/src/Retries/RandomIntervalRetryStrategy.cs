namespace TalsaTix.Core.Retries;

/// <summary>
/// Retries up to retryCount times, waiting a random time between the two bounds before each retry.
/// </summary>
public sealed class RandomIntervalRetryStrategy : RetryStrategy
{
    private readonly int _minDelayMilliseconds;
    private readonly int _maxDelayMilliseconds;

    public RandomIntervalRetryStrategy(bool loggingEnabled, int retryCount, int minDelayMilliseconds, int maxDelayMilliseconds)
        : base(loggingEnabled, retryCount)
    {
        _minDelayMilliseconds = minDelayMilliseconds;
        _maxDelayMilliseconds = Math.Max(minDelayMilliseconds, maxDelayMilliseconds);
    }

    protected override TimeSpan GetDelay(int currentRetryCount) =>
        TimeSpan.FromMilliseconds(Random.Shared.Next(_minDelayMilliseconds, _maxDelayMilliseconds + 1));
}
