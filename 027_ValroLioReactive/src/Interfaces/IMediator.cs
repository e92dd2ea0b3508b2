/*
 * Contract for publishing events asynchronously and observing them as streams by event type.
 */
namespace ValroLio.Reactive.Interfaces;

public interface IMediator
{
    Task PublishAsync<T>(T e);

    IObservable<T> GetEventStream<T>();
}
