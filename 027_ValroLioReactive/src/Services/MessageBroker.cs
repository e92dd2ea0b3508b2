/*
 * Keeps async handlers for each message type under one lock. Publishing copies the handler list
 * inside the lock and then starts every handler together outside it, so a handler may subscribe or
 * unsubscribe while it runs. Subscribing the same delegate twice stores it twice, and
 * unsubscribing removes one occurrence.
 */
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Reactive.Services;

/// <summary>
/// Handlers per message type, keyed by delegate; publishing awaits every handler of the type.
/// </summary>
public sealed class MessageBroker : IMessageBroker
{
    private readonly Dictionary<Type, List<Delegate>> _handlers = new();

    /// <summary>
    /// Counts the stored entries equal to the given delegate, so a handler subscribed twice gives
    /// 2.
    /// </summary>
    public Task<int> CountSubscriptionsAsync<T>(Func<T, Task> handler)
    {
        lock (_handlers)
            return Task.FromResult(_handlers.TryGetValue(typeof(T), out var list) ? list.Count(h => h.Equals(handler)) : 0);
    }

    public Task PublishAsync<T>(T message)
    {
        Func<T, Task>[] handlers;
        lock (_handlers)
            handlers = _handlers.TryGetValue(typeof(T), out var list) ? list.Cast<Func<T, Task>>().ToArray() : [];
        return Task.WhenAll(handlers.Select(h => h(message)));
    }

    public Task SubscribeAsync<T>(Func<T, Task> handler)
    {
        ArgumentNullException.ThrowIfNull(handler);
        lock (_handlers)
        {
            if (!_handlers.TryGetValue(typeof(T), out var list))
                _handlers[typeof(T)] = list = new List<Delegate>();
            list.Add(handler);
        }

        return Task.CompletedTask;
    }

    public Task UnsubscribeAsync<T>(Func<T, Task> handler)
    {
        lock (_handlers)
        {
            if (_handlers.TryGetValue(typeof(T), out var list))
                list.Remove(handler);
        }

        return Task.CompletedTask;
    }
}
