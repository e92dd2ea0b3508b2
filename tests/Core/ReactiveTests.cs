/*
 * Checks the reactive services that RegisterReactive adds. The mediator delivers each published
 * Ping to subscriptions that the subscription manager has activated. The message broker calls a
 * handler until it is unsubscribed. A transient ISubscription writes values into a list shared
 * with the test, under a lock because publishes arrive from many threads.
 */
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Core.Extensions;
using ValroLio.Reactive.Extensions;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Modules;
using Xunit;

namespace Tests.Core;

public class ReactiveTests
{
    public record Ping(int Value);

    private sealed class PingSubscription(IMediator mediator, List<int> seen) : ISubscription
    {
        private IDisposable _subscription;
        public void Activate(CancellationToken cancellationToken)
        {
            // Disposing any earlier subscription first keeps a second Activate from delivering
            // each Ping twice.
            _subscription?.Dispose();
            _subscription = mediator.GetEventStream<Ping>().Subscribe(p => { lock (seen) seen.Add(p.Value); });
        }
        public void Dispose() => _subscription?.Dispose();
    }

    private static (ServiceProvider Provider, List<int> Seen) Build()
    {
        var seen = new List<int>();
        var services = new ServiceCollection().RegisterReactive();
        Assert.True(services.IsModuleRegistered<ReactiveModule>());
        // Each resolved subscription gets the same list, so the test sees what any of them
        // recorded.
        services.AddTransient<ISubscription>(sp => new PingSubscription(sp.GetRequiredService<IMediator>(), seen));
        return (services.BuildServiceProvider(), seen);
    }

    [Fact]
    public async Task MediatorIsHotPerTypeAndThreadSafeOnceSubscriptionsActivated()
    {
        var (provider, seen) = Build();
        using var _ = provider;
        var mediator = provider.GetRequiredService<IMediator>();
        Assert.Same(mediator, provider.GetRequiredService<IMediator>());

        // Sent before activation and never seen afterwards, so the stream does not replay earlier
        // events.
        await mediator.PublishAsync(new Ping(-1));
        provider.GetRequiredService<ISubscriptionManager>().ActivateSubscriptions(CancellationToken.None);
        await mediator.PublishAsync("other type");
        await Task.WhenAll(Enumerable.Range(0, 100).Select(i => Task.Run(() => mediator.PublishAsync(new Ping(i)))));

        // Sorted because arrival order varies. The match shows each of the 100 values arrived
        // exactly once, the string reached no Ping subscriber and -1 is absent.
        Assert.Equal(Enumerable.Range(0, 100), seen.Order());
    }

    [Fact]
    public async Task MessageBrokerCallsHandlersUntilUnsubscribed()
    {
        var (provider, _) = Build();
        using var __ = provider;
        var broker = provider.GetRequiredService<IMessageBroker>();
        var received = new List<int>();
        // Kept in one variable so subscribe, count and unsubscribe all see the same delegate.
        Func<Ping, Task> handler = p => { received.Add(p.Value); return Task.CompletedTask; };

        await broker.SubscribeAsync(handler);
        Assert.Equal(1, await broker.CountSubscriptionsAsync(handler));
        await broker.PublishAsync(new Ping(1));
        await broker.UnsubscribeAsync(handler);
        await broker.PublishAsync(new Ping(2));

        Assert.Equal(0, await broker.CountSubscriptionsAsync(handler));
        Assert.Equal(new[] { 1 }, received);
    }
}
