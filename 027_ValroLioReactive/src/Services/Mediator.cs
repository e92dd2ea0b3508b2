using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Reactive.Services;

/// <summary>
/// One hot subject per event type: subscribers see only events published after they subscribe.
/// Publishing is serialized per type, so it is safe from any thread.
/// </summary>
public sealed class Mediator : IMediator
{
    private readonly ConcurrentDictionary<Type, object> _subjects = new();

    public Task PublishAsync<T>(T e)
    {
        GetSubject<T>().OnNext(e);
        return Task.CompletedTask;
    }

    public IObservable<T> GetEventStream<T>() => GetSubject<T>().AsObservable();

    private ISubject<T> GetSubject<T>() =>
        (ISubject<T>)_subjects.GetOrAdd(typeof(T), _ => Subject.Synchronize(new Subject<T>()));
}
