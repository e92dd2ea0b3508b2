/*
 * Contract for a broker that publishes messages to async handlers, adds and removes handlers per
 * message type, and counts subscriptions for a handler.
 */
namespace ValroLio.Reactive.Interfaces;

public interface IMessageBroker
{
    public Task<int> CountSubscriptionsAsync<T>(Func<T, Task> handler);

    public Task PublishAsync<T>(T message);

    public Task SubscribeAsync<T>(Func<T, Task> handler);

    public Task UnsubscribeAsync<T>(Func<T, Task> handler);
}
